/*
 * Shows a blueprint reward. Init picks the mesh, grade letter, grade color and localized name from
 * the reward grade and shows the quantity. The button handler destroys the menu and then runs the
 * stored callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuDialoguePackageBPrint : MonoBehaviour
{
    [Header("-- 설계도 이름 --")]
    public TextMesh bPrintNameText;

    [Header("--- 설계도 스프라이트 ---")]
    public MeshFilter bPrintObj;
    public Mesh[] bPrintMesh;

    [Header("-- 설계도 수량. --")]
    public Text quantityText;

    [Header("-- 등급마크 --")]
    public Image gradeSpr;
    public Color[] gradeSprColor;
    public Text gradeText;

    private System.Action _callback;   //닫기버튼.

    public void Init(RewardData rewardData, System.Action callback)
    {
        _callback = callback;

        // Grades 0, 1 and 2 map to B, A and S and to index 0 to 2 of bPrintMesh and gradeSprColor,
        // so both arrays need three entries. Any other grade leaves the mesh, letter, color and
        // name as they were.
        switch (rewardData.grade)
        {
            case 0:
                bPrintObj.mesh = bPrintMesh[0];
                gradeText.text = "B";
                gradeSpr.color = gradeSprColor[0];
                bPrintNameText.text = string.Format("{0} {1}", Localization.Get("gradeB"), Localization.Get("shipItemBluePrint"));
                break;
            case 1:
                bPrintObj.mesh = bPrintMesh[1];
                gradeText.text = "A";
                gradeSpr.color = gradeSprColor[1];
                bPrintNameText.text = string.Format("{0} {1}", Localization.Get("gradeA") ,Localization.Get("shipItemBluePrint"));
                break;
            case 2:
                bPrintObj.mesh = bPrintMesh[2];
                gradeText.text = "S";
                gradeSpr.color = gradeSprColor[2];
                bPrintNameText.text = string.Format("{0} {1}", Localization.Get("gradeS"), Localization.Get("shipItemBluePrint"));
                break;
        }

        // The quantity uses N0 grouping, so 1200 becomes "x1,200" under an English culture.
        quantityText.text = string.Format("x{0:N0}", rewardData.rewardNum);
    }

    public void ButtonActSelect(int num)
    {
        // Destruction is requested before the callback runs, the reverse of the order in
        // MenuDialogueGetPackage.
        MenuProvider.Instance.DestroyMenu(transform);

        if (_callback != null)
        {
            _callback();
        }
    }
}
