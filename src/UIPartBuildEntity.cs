/*
 * One part node in the build list. It shows tab 0 with icon and count when unlocked, tab 1 when
 * unlockable and tab 2 when locked. A locked node shows a tech level or a plain lock. A mark
 * appears while builds are queued. While enabled it listens for build completion of its own part.
 * A click passes its itemId to UIPartBuild.Instance.SelectParts.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIPartBuildEntity : MonoBehaviour {

    public UIPartBuild partBuild;

    public string itemId;
    public DCTab stateTab;

    public SpriteRenderer bgImage;
    public SpriteRenderer linkLineImage;
    public Sprite[] bgSprites;
    public SpriteRenderer itemIcon;
    public TextMesh itemQuantityText;
    public SpriteRenderer reqTechIcon;
    public TextMesh reqTechNumText;
    public GameObject buildingMark;
    public bool isDebug = false;

    /// <summary>
    /// Cleared on disable, so each enable redraws unless UpdateUI already ran since the last
    /// disable.
    /// </summary>
    bool isUpdated;

    void OnEnable()
    {
        // Until StartFlag.isStart is set, enabling does nothing at all: no redraw, no focus
        // handling and no subscription.
        if (!StartFlag.isStart)
            return;

        if (!isUpdated)
            UpdateUI();
        // The pending focus request is consumed here so only this one entity takes the mark, with
        // mark type 1.
        if (UIPartBuild.focusPartsId == itemId)
        {
            UIPartBuild.Instance.SetFocusMark(1, transform);
            UIPartBuild.focusPartsId = null;
        }
        DataClass.Instance.OnPartsBuildComplete.OnAction += OnPartsBuildComplete;
    }

    public void Refresh()
    {
        UpdateUI();
    }

    void OnDisable()
    {
        isUpdated = false;
        DataClass.Instance.OnPartsBuildComplete.OnAction -= OnPartsBuildComplete;
    }

    void OnPartsBuildComplete(string partsId)
    {
        if (partsId == itemId)
            UpdateUI();
    }

    void UpdateUI()
    {
        isUpdated = true;
        PartsConst pc = ConstData<PartsConst>.dict[itemId];
        UserData ud = DataClass.Instance.userData;

        buildingMark.SetActive(ud.GetBuildCount(itemId) > 0);

        // Unlocked wins over unlockable. Unlockable needs both the unlock condition and the
        // previous item to be unlocked; anything else is locked.
        if (ud.unlockedItemList.Contains(itemId))
        {
            stateTab.TabSelect(0);
            pc.partsIconRsc.LoadAsync(LoadEnd, "parts");
            bgImage.color = new Color(0 / 255f, 145 / 255f, 255 / 255f, 150 / 255f);
            linkLineImage.color = new Color(0 / 255f, 145 / 255f, 255 / 255f, 150 / 255f);
            itemQuantityText.text = ud.GetItemCount(itemId).ToString();
        }
        else if (pc.unlockCond.IsUnlockable() && ud.IsPrevItemUnlocked(itemId))
        {
            bgImage.color = new Color(0 / 255f, 145 / 255f, 255 / 255f, 150 / 255f);
            linkLineImage.color = new Color(0 / 255f, 145 / 255f, 255 / 255f, 150 / 255f);
            stateTab.TabSelect(1);
        }
        else
        {
            bgImage.color = new Color(255 / 255f, 0 / 255f, 0 / 255f, 0.79f);
            linkLineImage.color = new Color(255 / 255f, 0 / 255f, 0 / 255f, 0.79f);
            stateTab.TabSelect(2);
            // When the condition fails, the tech icon is raised and shows the required level of
            // the part's tech type. When only the previous item is missing, a lock sprite with no
            // number is shown.
            if (!pc.unlockCond.IsUnlockable())
            {
                TechConst tc = ConstData<TechConst>.dict[pc.techType.ToString()];
                reqTechIcon.transform.SetLocalY(23.0f);
                reqTechIcon.sprite = tc.techIconSprite;
                reqTechNumText.text = pc.unlockCond.GetReqLevel(pc.techType).ToString();
            }
            else
            {
                reqTechIcon.transform.SetLocalY(0.0f);
                reqTechIcon.sprite = SpriteProvider.GetSprite("lock");
                reqTechNumText.text = string.Empty;
            }
        }
    }

    void LoadEnd(string path, object spr)
    {
        try
        {
            // Called when the async icon load finishes; a result that isn't a Sprite becomes null
            // through as.
            itemIcon.sprite = spr as Sprite;
        }
        catch { }
    }

    public void ButtonAct_Select()
    {
        UIPartBuild.Instance.SelectParts(itemId);
    }
}
