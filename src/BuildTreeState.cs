/// <summary>
/// State of the selected ship in the build tree panel; the value is the index of the panel's state
/// tab (the same tab order UIShipBuildAdv uses: build, building, unlock, requirement, built).
/// </summary>
public enum BuildTreeState
{
    BLUE_PRINT,
    BUILDING,
    UNLOCK,
    CANT_UNLOCK,
    BUILD_COMP
}
