using UnityEngine;

/// <summary>
/// Loads the galaxies. The list is sorted by id and campaign code indexes it by galaxy number, so
/// campaign galaxy ids must sort before the pvp ones.
/// </summary>
public class GalaxyConstLoader : ConstDataLoader<GalaxyConst>
{
}
