/*
 * Groups the panel, price text and crystal image of one upgrade cost display.
 */
using UnityEngine.UI;

[System.Serializable]
public class UpgradeCostStruct
{
    public UnityEngine.CanvasRenderer m_Panel;
    public Text m_PriceText;
    public ImageIgloo m_CrystalCostImage;
}
