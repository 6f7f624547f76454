/*
 * Stores which cutscenes have been played in the Cognito game progress data, keyed by scenario
 * type and cutscene id. WasPlayed checks the combined key first. For lock gate and special portal
 * cutscenes it falls back to a key from OldID and copies any hit to the combined key. SetPlayed
 * writes the flag and starts a sync.
 */
using UnityEngine;

public class StoredCutscene : CutsceneOld
{
    private const int ID_OFFSET = 1000;
    public static bool WasPlayed(ScenarioOld type, int id)
    {
        // A type with value 3 and id 2 gives key 3002. Ids must stay below 1000, or keys of
        // neighbouring types overlap.
        var key = (int) type * ID_OFFSET + id;
        var res = CognitoWrapper.WasCutscenePlayed(key);

        if (!res)
        {
            if (type == ScenarioOld.LockGate || type == ScenarioOld.SpecialMapPortal)
            {
                var oldId = OldID(type, id);
                if (oldId.HasValue)
                {
                    res = CognitoWrapper.WasCutscenePlayed(oldId.Value);
                    if (res)
                    {
                        // Re-saving under the combined key lets later checks succeed on the first
                        // lookup and skip the fallback.
                        SetPlayed(type, id);
                    }
                }
            }
        }
        return res;
    }

    public static void SetPlayed(ScenarioOld type, int id)
    {
        CognitoWrapper.SetCutscenePlayed((int) type * ID_OFFSET + id);
        AmazonManager.CognitoManager.Synchronize(CognitoWrapper.GameProgressDataset, false);
    }

    /// <summary>
    /// Maps the eight lock gate ids to 0–7 and the four portal ids to 8–11. Any other id or type
    /// returns null.
    /// </summary>
    private static int? OldID(ScenarioOld type, int id)
    {
        if (type == ScenarioOld.LockGate)
        {
            switch ((CutsceneMapLockGate.ID) id)
            {
                case CutsceneMapLockGate.ID.TemplarsGateLock:
                    return 0;
                case CutsceneMapLockGate.ID.ChinaGateLock:
                    return 1;
                case CutsceneMapLockGate.ID.AztecGateLock:
                    return 2;
                case CutsceneMapLockGate.ID.PompeiiGateLock:
                    return 3;
                case CutsceneMapLockGate.ID.ChampaGateLock:
                    return 4;
                case CutsceneMapLockGate.ID.GoldmineGateLock:
                    return 5;
                case CutsceneMapLockGate.ID.VikingsGateLock:
                    return 6;
                case CutsceneMapLockGate.ID.VikingsEnd:
                    return 7;
            }
        }
        else
        {
            if (type == ScenarioOld.SpecialMapPortal)
            {
                switch ((CutsceneMapSpecialPortal.ID) id)
                {
                    case CutsceneMapSpecialPortal.ID.HalloweenEnter:
                        return 8;
                    case CutsceneMapSpecialPortal.ID.HalloweenExit:
                        return 9;
                    case CutsceneMapSpecialPortal.ID.ChristmasEnter:
                        return 10;
                    case CutsceneMapSpecialPortal.ID.ChristmasExit:
                        return 11;
                }
            }
        }
        return null;
    }
}
