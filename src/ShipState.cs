/// <summary>
/// Where an owned ship is in its life: ready, being built, upgraded or repaired, or waiting for
/// the player to confirm a finished build or upgrade. (UpgradComplete keeps the game's spelling.)
/// </summary>
public enum ShipState
{
    Standby,
    Building,
    BuildingComplete,
    Upgrade,
    UpgradComplete,
    Repair,
}
