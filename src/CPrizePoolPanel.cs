/*
 * One prize-pool row. Init parents the panel, places it _OffsetY units below the parent's anchor,
 * and writes place and prize as plain integers.
 */
using UnityEngine;
using TMPro;
// -------------------------------------------------------------------- //
// -------------------------------------------------------------------- //
public class CPrizePoolPanel : MonoBehaviour
{
    public TextMeshProUGUI PlaceText;
    public TextMeshProUGUI PrizeText;
    // -------------------------------------------------------------------- //
    public void Init(int _Place, int _Prize, int _OffsetY, Transform _Parent)
    {
        transform.SetParent(_Parent);
        // The offset is negated, so 80 puts the row at y = -80.
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -_OffsetY);

        PlaceText.text = _Place.ToString();
        PrizeText.text = _Prize.ToString();
    }
    // -------------------------------------------------------------------- //
}
