using System.Collections.Generic;

/// <summary>
/// A player as the game service or the PvP matchmaking knows them: id, name, level, avatar and,
/// for opponents, the ship const ids of their fleet.
/// </summary>
public class PlayerAvatarData
{
    public string id;
    public string name;
    public int level;
    public string avatarURL;
    public List<string> ShipList = new List<string>();

    public PlayerAvatarData(string id, string name, int level, string avatarURL)
    {
        this.id = id;
        this.name = name;
        this.level = level;
        this.avatarURL = avatarURL;
    }
}
