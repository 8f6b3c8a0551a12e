/// <summary>
/// Weapon family of a ship, one per StarShipConstLoader id prefix (s-laser, s-ion, ...).
/// </summary>
public enum StarShipType
{
    ShipLaser,
    ShipIon,
    ShipMissile,
    ShipNuclear,
    ShipPulse,
    ShipEmp,
    ShipRepair,
    ShipObserver,
    ShipSupport
}
