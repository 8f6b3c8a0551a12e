/// <summary>
/// Tech line of a ship or part. The names are the keys of ConstData&lt;TechConst&gt;.dict, and the
/// order follows TechConst.GetTechConst (0 laser ... 4 special).
/// </summary>
public enum TechType
{
    TechLaser,
    TechMissile,
    TechPulse,
    TechDefense,
    TechSpecial
}
