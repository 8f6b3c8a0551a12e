// Stand-in for the game's online database client (Firebase): the game server it talks to cannot
// be had, so this keeps the data locally. A player's record is a text file under
// <persistentDataPath>/firebaseDB/, named by the number the "server" gave it; PvP opponents are
// made up on the device by FakeData.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The player's record on the game server and the PvP opponents. CreateUserData gives a player
/// a server number (the same one again for a player already known); SaveUserData writes the
/// player's level, PvP scores and fleet under that number; FakeData fills virtualPlayers with
/// opponents at a level, which the AI fleets of a PvP battle take one each.
/// </summary>
public class FirebaseDBManager : MonoBehaviour
{
    public static FirebaseDBManager Instance;

    public List<PlayerAvatarData> virtualPlayers = new List<PlayerAvatarData>();

    const string folderName = "firebaseDB";

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Answers (server number, success).
    /// </summary>
    public void CreateUserData(string playerId, Action<int, bool> callback)
    {
        int num = 0;
        bool success = false;
        try
        {
            string folder = GetFolder();
            int maxNum = 0;
            foreach (string file in Directory.GetFiles(folder, "*.txt"))
            {
                int fileNum;
                if (!int.TryParse(Path.GetFileNameWithoutExtension(file), out fileNum))
                    continue;
                maxNum = Mathf.Max(maxNum, fileNum);

                string knownId;
                if (num == 0 && ReadRecord(file).TryGetValue("playerId", out knownId) && knownId == playerId)
                    num = fileNum;
            }

            if (num == 0)
            {
                num = maxNum + 1;
                Dictionary<string, string> record = new Dictionary<string, string>();
                record["playerId"] = playerId ?? string.Empty;
                WriteRecord(num, record);
            }
            success = true;
        }
        catch (Exception e)
        {
            Debug.LogWarning("FirebaseDBManager.CreateUserData: " + e.Message);
            num = 0;
        }

        if (callback != null)
            callback(num, success);
    }

    /// <summary>
    /// Answers whether the record was written.
    /// </summary>
    public void SaveUserData(int serverID, string playerId, Action<bool> callback)
    {
        bool success = false;
        try
        {
            Dictionary<string, string> record = new Dictionary<string, string>();
            record["playerId"] = playerId ?? string.Empty;

            UserData userData = DataClass.Instance != null ? DataClass.Instance.userData : null;
            if (userData != null)
            {
                record["level"] = userData.playerLevel.Level.ToString();
                record["pvpSurvivalScore"] = userData.pvpSurvivalScore.Val.ToString();
                record["pvpTeamBattleScore"] = userData.pvpTeamBattleScore.Val.ToString();

                List<string> ships = new List<string>();
                int fleetNum = userData.currentFleetNum.Val;
                for (int i = 0; i < userData.shipList.Count; i++)
                {
                    if (userData.shipList[i].formationPos[fleetNum] != IntVector2.noPoint)
                        ships.Add(userData.shipList[i].shipId);
                }
                record["ships"] = string.Join(",", ships.ToArray());
            }

            WriteRecord(serverID, record);
            success = true;
        }
        catch (Exception e)
        {
            Debug.LogWarning("FirebaseDBManager.SaveUserData: " + e.Message);
        }

        if (callback != null)
            callback(success);
    }

    /// <summary>
    /// Replaces virtualPlayers with count opponents of the given level, each with a fleet of 3 to
    /// 5 ships. Higher levels reach later ships of a line: tier 1 (the -01 ships) at first, one
    /// tier more every 5 levels. Bosses never come.
    /// </summary>
    public void FakeData(int count, int level)
    {
        virtualPlayers.Clear();
        List<string> pool = GetShipPool(level);

        for (int i = 0; i < count; i++)
        {
            PlayerAvatarData player = new PlayerAvatarData(
                string.Format("virtual-{0:00}", i + 1),
                string.Format("Pilot{0:0000}", UnityEngine.Random.Range(0, 10000)),
                level,
                string.Empty);

            if (pool.Count > 0)
            {
                int shipCount = UnityEngine.Random.Range(3, 6);
                for (int j = 0; j < shipCount; j++)
                {
                    player.ShipList.Add(pool[UnityEngine.Random.Range(0, pool.Count)]);
                }
            }
            virtualPlayers.Add(player);
        }
    }

    static List<string> GetShipPool(int level)
    {
        List<string> pool = new List<string>();
        List<string> all = new List<string>();
        List<StarShipConst> list = ConstData<StarShipConst>.list;
        if (list == null)
            return pool;

        int maxTier = 1 + Mathf.Max(level, 0) / 5;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].isBoss)
                continue;
            all.Add(list[i].id);
            if (GetTier(list[i].id) <= maxTier)
                pool.Add(list[i].id);
        }
        return pool.Count > 0 ? pool : all;
    }

    // The number the id ends with: "s-laser-a04" is tier 4; an id without one is tier 1.
    static int GetTier(string id)
    {
        int end = id.Length;
        int start = end;
        while (start > 0 && char.IsDigit(id[start - 1]))
            start--;
        int tier;
        if (start == end || !int.TryParse(id.Substring(start, end - start), out tier))
            return 1;
        return tier;
    }

    // ---- local store ----------------------------------------------------------------------------

    static string GetFolder()
    {
        string folder = Path.Combine(Application.persistentDataPath, folderName);
        Directory.CreateDirectory(folder);
        return folder;
    }

    static void WriteRecord(int num, Dictionary<string, string> record)
    {
        StringBuilder text = new StringBuilder();
        foreach (KeyValuePair<string, string> pair in record)
        {
            text.Append(pair.Key).Append('=').Append(pair.Value).Append('\n');
        }
        File.WriteAllText(Path.Combine(GetFolder(), num + ".txt"), text.ToString());
    }

    static Dictionary<string, string> ReadRecord(string file)
    {
        Dictionary<string, string> record = new Dictionary<string, string>();
        foreach (string line in File.ReadAllLines(file))
        {
            int split = line.IndexOf('=');
            if (split > 0)
                record[line.Substring(0, split)] = line.Substring(split + 1);
        }
        return record;
    }
}
