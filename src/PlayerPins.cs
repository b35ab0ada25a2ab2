/*
 * Records, for each pin id, the task ids completed so far. A list holding only -1 marks the pin's
 * reward as claimed. After that, every task counts as completed, and the completed-task count
 * reports -1. Saved as "pns" entries, each with a pin id "p" and a task list "v".
 */
using System.Collections.Generic;
using SimpleJSON;

public class PlayerPins {
    private Dictionary<int, List<int>> pins;

    public PlayerPins(JSONNode savedData) {
        Load(savedData);
    }

    public JSONNode Save() {
        var result = new JSONObject();
        var pinList = new JSONArray();
        foreach (var pair in pins) {
            var pin = new JSONObject();
            pin.Add("p", new JSONNumber(pair.Key));

            var tasks = new JSONArray();
            for (int i = 0; i < pair.Value.Count; ++i) {
                tasks.Add(pair.Value[i]);
            }

            pin.Add("v", tasks);
            pinList.Add(pin);
        }
        result.Add("pns", pinList);
        return result;
    }

    private void Load(JSONNode Node) {
        pins = new Dictionary<int, List<int>>();

        if (Node == null) {
            return;
        }

        var pinCount = Node["pns"].AsArray.Count;
        for (int i = 0; i < pinCount; ++i) {
            var key = Node["pns"][i]["p"].AsInt;
            // Dictionary.Add throws if a pin id appears twice in the saved data.
            pins.Add(key, new List<int>());
            for (int j = 0; j < Node["pns"][i]["v"].Count; ++j) {
                pins[key].Add(Node["pns"][i]["v"][j].AsInt);
            }
        }
    }

    /// <summary>
    /// Does not check for duplicates, so recording the same task twice counts it twice in
    /// GetCompletedTasksCount.
    /// </summary>
    public void SetCompletedTask(int pinId, int taskId) {
        if (!pins.ContainsKey(pinId)) {
            pins.Add(pinId, new List<int>());
        }

        Singleton<SceneManager>.Instance.Analytics.LogAchievement(pinId, taskId);
        pins[pinId].Add(taskId);
    }

    public bool IsTaskCompleted(int pinId, int taskId) {
        if (!pins.ContainsKey(pinId)) {
            return false;
        }
        if (pins[pinId].Count == 1 && pins[pinId][0] == -1) {
            return true;
        }
        for (int i = 0; i < pins[pinId].Count; ++i) {
            if (pins[pinId][i] == taskId) {
                return true;
            }
        }
        return false;
    }

    public int GetCompletedTasksCount(int pinId) {
        if (pins.ContainsKey(pinId)) {
            if (pins[pinId].Count == 1 && pins[pinId][0] == -1) {
                return -1;
            }
            return pins[pinId].Count;
        }
        return 0;
    }

    /// <summary>
    /// Replaces the task list with the single -1 marker, so the individual task ids recorded before
    /// are discarded.
    /// </summary>
    public void SetIsClaimedReward(int pinId) {
        Singleton<SceneManager>.Instance.Analytics.LogAchievementReward(pinId);
        if (!pins.ContainsKey(pinId)) {
            pins.Add(pinId, new List<int>());
            pins[pinId].Add(-1);
        } else {
            pins[pinId].Clear();
            pins[pinId].Add(-1);
        }
    }

}
