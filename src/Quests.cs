/*
 * Defines counting quests that listen to game-wide static events and report when their goal is
 * reached or lost. Each concrete quest subscribes in Init, adds one to CurrentlyCompleted per
 * event and unsubscribes in Shutdown. The base setter calls the registered listener only when
 * IsComplete changes, and GetQuestForType builds the subclass that matches a QuestType.
 */
using System;
using System.Xml.Serialization;

using UnityEngine;

public abstract class Quest
{
    public delegate void EventNoParams();

    public delegate void EventIntParam(int i);

    public interface QuestValueChangedDelegate
    {
        void QuestValueChanged(Quest q);
    }
    
    /// <summary>
    /// Listener set by Init; the progress setter calls it without a null check, so progress must
    /// not change before Init runs.
    /// </summary>
    private QuestValueChangedDelegate _dlgt;

    /// <summary>
    /// Target count, read and written as the "task" XML attribute.
    /// </summary>
    [XmlAttribute("task")]
    public int _howMany;

    private int _currentlyCompleted;

    internal int HowManyForQuest => _howMany;

    [XmlIgnore]
    public int CurrentlyCompleted
    {
        get => _currentlyCompleted;
        set
        {
            // Completion is compared before and after the change, so with a target of 3 the step
            // 2→3 notifies but 3→4 does not.
            var oldIsComplete = IsComplete;
            _currentlyCompleted = value;
            if (oldIsComplete != IsComplete)
            {
                _dlgt.QuestValueChanged(this);
            }
        }
    }

    public virtual void Init(int howMany, QuestValueChangedDelegate dlgt)
    {
        _howMany = howMany;
        _dlgt = dlgt;
        // Set on the field rather than the property, so resetting progress sends no notification.
        _currentlyCompleted = 0;
    }

    public virtual bool IsComplete
    {
        get
        {
            // A target of zero or less counts as complete from the start.
            return CurrentlyCompleted >= HowManyForQuest;
        }
    }
    
    public virtual void Shutdown()
    {

    }

    public static Quest GetQuestForType(QuestType type)
    {
        switch (type)
        {
            case QuestType.KillEnemies:
                return new KillEnemiesQuest();
            case QuestType.CollectChests:
                return new CollectChestsQuest();
            case QuestType.DisableTraps:
                return new DisableTrapsQuest();
            default:
                // Any other QuestType has no quest class and throws.
                throw new NotImplementedException();
        }
    }

    public abstract string DescriptionString { get; }

    public abstract string ShortDescriptionString { get; }

    public abstract QuestType Type { get; }
}
public class CollectChestsQuest : Quest
{
    public override void Init(int howMany, QuestValueChangedDelegate dlgt)
    {
        // Removing before adding keeps one handler per instance if Init runs again, so each chest
        // is counted once.
        Chest.ChestCollected -= ChestCollected;
        Chest.ChestCollected += ChestCollected;

        base.Init(howMany, dlgt);
    }

    private void ChestCollected()
    {
        CurrentlyCompleted += 1;
    }

    public override void Shutdown()
    {
        base.Shutdown();

        Chest.ChestCollected -= ChestCollected;
    }

    public override string DescriptionString => "Collect at least " + HowManyForQuest + " chests";

    public override string ShortDescriptionString => "Collect";

    public override QuestType Type => QuestType.CollectChests;
}
public class DisableTrapsQuest : Quest
{
    public override void Init(int howMany, QuestValueChangedDelegate dlgt)
    {
        TrapGround.TrapDisabled -= TrapDisabled;
        TrapGround.TrapDisabled += TrapDisabled;

        base.Init(howMany, dlgt);
    }

    public override void Shutdown()
    {
        base.Shutdown();

        TrapGround.TrapDisabled -= TrapDisabled;
    }

    private void TrapDisabled()
    {
        CurrentlyCompleted += 1;
    }

    public override string DescriptionString => "Disable at least " + HowManyForQuest + " traps";
    public override string ShortDescriptionString => "Disable";

    public override QuestType Type => QuestType.DisableTraps;
}
public class KillEnemiesQuest : Quest
{
    public override void Init(int howMany, QuestValueChangedDelegate dlgt)
    {
        Enemy.EnemyDestroyed -= EnemyKilled;
        Enemy.EnemyDestroyed += EnemyKilled;

        base.Init(howMany, dlgt);
    }

    public override void Shutdown()
    {
        base.Shutdown();

        Enemy.EnemyDestroyed -= EnemyKilled;
    }

    void EnemyKilled()
    {
        CurrentlyCompleted += 1;
    }

    #region implemented abstract members of Quest
    public override string DescriptionString => "Kill at least " + HowManyForQuest + " enemies";
    public override string ShortDescriptionString => "Kill one";

    public override QuestType Type => QuestType.KillEnemies;
    #endregion
}
