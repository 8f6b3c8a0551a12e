using UnityEngine;

/// <summary>
/// Shows one cost: the icon of its resource type and the amount. Setting Cost redraws at once, and
/// Cost reads back exactly what was set, so a dialog can charge the cost it shows.
/// </summary>
public class DCCostUI : MonoBehaviour
{
    public TextMesh amountText;
    public SpriteRenderer iconSpr;

    private DCCost _cost;

    public DCCost Cost
    {
        get { return _cost; }
        set
        {
            _cost = value;
            UpdateUI();
        }
    }

    void UpdateUI()
    {
        // A null cost shows nothing; the visual fields may be missing on a bare slot.
        if (_cost == null)
        {
            if (amountText != null)
                amountText.text = string.Empty;
            if (iconSpr != null)
                iconSpr.sprite = null;
            return;
        }

        switch (_cost.type)
        {
            case DCCostType.Gem:
            case DCCostType.Mineral:
            case DCCostType.Gas:
                // The icon key is the type name in lower case: "gem", "mineral" or "gas".
                if (iconSpr != null)
                    iconSpr.sprite = SpriteProvider.GetSprite(_cost.type.ToString().ToLower());
                if (amountText != null)
                    amountText.text = _cost.amount.ToString();
                break;
            default:
                // free and notAvailable have no icon and show their own words.
                if (iconSpr != null)
                    iconSpr.sprite = null;
                if (amountText != null)
                    amountText.text = _cost.ToString();
                break;
        }
    }
}
