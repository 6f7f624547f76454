/// <summary>
/// Serializable model pairing each area type with iOS and Android MD5 hash strings; Area returns
/// the first entry matching a type, or null.
/// </summary>
[System.Serializable]
public class JSONInfoModel {
    [System.Serializable]
    public class HashAreaCombo {
        public Area.Type area;
        public string md5HashIOS;
        public string md5HashAndroid;
    }

    public HashAreaCombo[] areas;

    public HashAreaCombo Area(Area.Type area) {
        for (int i = 0; i < areas.Length; i++) {
            if (areas[i].area == area) return areas[i];
        }
        return null;
    }
}
