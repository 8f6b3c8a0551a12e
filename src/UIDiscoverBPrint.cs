/*
 * When shown, displays the grade and mesh of the blueprint found in the battle report. Its button
 * advances the game-result state machine.
 */
using UnityEngine;
using Starlight.SpaceCruiserServer;

public class UIDiscoverBPrint : MonoBehaviour 
{

    public TextMesh bprintGradeText;
    public MeshFilter meshFilter;
    public Mesh[] mesh;
    void OnEnable()
    {
        // Values 1 to 3 map to grades B, A and S and to meshes 0 to 2. Any other value shows a
        // dash and leaves the mesh unchanged.
        switch (BattleReport.discovedBluePrint)
        {
            case 1:
                bprintGradeText.text = "B";
                meshFilter.mesh = mesh[0];
                break;
            case 2:
                bprintGradeText.text = "A";
                meshFilter.mesh = mesh[1];
                break;
            case 3:
                bprintGradeText.text = "S";
                meshFilter.mesh = mesh[2];
                break;
            default:
                bprintGradeText.text = "-";
                break;

        }
    }
	
    public void ButtonAct_Next()
    {

        FsmGameResult.currentFsm.SendEvent("CONTINUE");
        
    }
}
