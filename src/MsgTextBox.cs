/*
 * Fills a dialogue box from a DlgEntity. With no speaker name, the name area is hidden. Otherwise
 * the localized name and the speaker's colors from DlgSpeakerConst are applied. The message text
 * is set in both cases.
 */
using UnityEngine;
using UnityEngine.UI;

public class MsgTextBox : MonoBehaviour
{
    public GameObject nameAnchor;
    public TextMesh nameText;
    public Text msgText;

    public void Init(DlgEntity dlgEntity)
    {
        if (string.IsNullOrEmpty(dlgEntity.speakerName))
        {
            nameAnchor.SetActive(false);
        }
        else
        {
            nameAnchor.SetActive(true);
            DlgSpeakerConst constData = DlgSpeakerConst.Get(dlgEntity.speakerName);
            nameText.text = Localization.Get(dlgEntity.speakerName);
            nameText.color = constData.speakerNameColor;
            // When the speaker name is empty, msgText keeps the color it last had.
            msgText.color = constData.dlgColor;
        }
        msgText.text = dlgEntity.GetContents();
    }

    public void ButtonAct_Select()
    {
    }
}
