/*
 * Holds four daily-style offer slots, each with an item id and a claimed flag, plus the time in
 * seconds when the offer expires. The constructor loads saved slots, or rolls new ones only once
 * server time is available; otherwise isInited stays false. Save and Load use the keys "ids",
 * "id", "cl" and "tim".
 */
using SimpleJSON;

public class PlayerOffer {
    public bool isInited;
    public int[] ids = new int[4];
    public int[] claimed = new int[4];
    private long nextOfferTimestamp;

    public PlayerOffer(JSONNode data) {
        if (data != null) {
            Load(data);
            isInited = true;
        } else if (Singleton<ServerTime>.Instance.CurrentState == ServerTime.State.Okay) {
            isInited = true;
            InitOffer();
        } else { //not inited and server time not received yet
            isInited = false;
        }
    }

    private void Load(JSONNode data) {
        var idsArray = data["ids"].AsArray;
        for (int i = 0; i < idsArray.Count; ++i) {
            // Only as many slots as were saved are filled; any remaining slots keep 0.
            ids[i] = idsArray[i]["id"].AsInt;
            claimed[i] = idsArray[i]["cl"].AsInt;
        }
        nextOfferTimestamp = long.Parse(data["tim"]);
    }

    public JSONNode Save() {
        var result = new JSONObject();
        var idsArray = new JSONArray();
        for (int i = 0; i < ids.Length; ++i) {
            var item = new JSONObject();
            item.Add("id", ids[i]);
            item.Add("cl", claimed[i]);
            idsArray.Add(item);
        }
        result.Add("tim", nextOfferTimestamp.ToString());
        result.Add("ids", idsArray);
        return result;
    }
    /// <summary>
    /// Example: 3725 seconds remaining formats as "01h 02m 05s". Only the hours within a day are
    /// shown, which is enough for the eight-hour window.
    /// </summary>
    public string TimeToReset(int currTimeSeconds) {
        var remains = nextOfferTimestamp - currTimeSeconds;

        var timeSpan = new System.TimeSpan(0, 0, (int)remains);
        return string.Format("{0:D2}h {1:D2}m {2:D2}s", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
    }

    public bool ShouldGenerateNewOffer() {
        // Compares against the timestamp of the offer held by PlayerData, not necessarily this
        // instance.
        return Singleton<ServerTime>.Instance.ServerTimeSeconds + (int)UnityEngine.Time.realtimeSinceStartup > Singleton<PlayerData>.Instance.PlayerOffer.nextOfferTimestamp;
    }

    public void ClaimItem(int idx) {
        claimed[idx] = 1;
    }

    public void InitOffer() {
        var weaponList = Singleton<DatabaseManager>.Instance.GetWeaponList();
        // Picks one random id per tier, one tier for each slot. Random.Range with int arguments
        // excludes the upper bound, so every index stays in range.
        ids[0] = weaponList.idsTier1[UnityEngine.Random.Range(0, weaponList.idsTier1.Length)];
        ids[1] = weaponList.idsTier2[UnityEngine.Random.Range(0, weaponList.idsTier2.Length)];
        ids[2] = weaponList.idsTier3[UnityEngine.Random.Range(0, weaponList.idsTier3.Length)];
        ids[3] = weaponList.idsTier4[UnityEngine.Random.Range(0, weaponList.idsTier4.Length)];
        for (int i = 0; i < 4; ++i) {
            claimed[i] = 0;
        }
        // Adds 28800 seconds, which is eight hours.
        nextOfferTimestamp = Singleton<ServerTime>.Instance.ServerTimeSeconds + (int)UnityEngine.Time.realtimeSinceStartup + 28800;
    }
}
