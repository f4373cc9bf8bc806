/*
 * One leaderboard row. Init parents it, moves it _Y units down, and writes rank, name, country and
 * score, the score formatted by UserManager. LoadPhotoImage, run afterwards as a coroutine,
 * fetches the avatar for the stored id.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CLeaderboardPanel : MonoBehaviour
{
    public Text RankText;
    public Text NameText;
    public Text CountryText;
    public Text ScoreText;
    public Image AvatarImage;

    private string m_Id;
    // -------------------------------------------------------------------- //
    public void Init(int _Rank, string _Id, string _Name, string _Country, int _Score, int _Y, Transform _Parent)
    {
        m_Id = _Id;

        transform.SetParent(_Parent);
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -_Y);

        RankText.text = _Rank.ToString();
        NameText.text = _Name;
        CountryText.text = _Country;
        ScoreText.text = UserManager.Instance.FormatCredits(_Score);
    }

    public IEnumerator LoadPhotoImage()
    {
        yield return StartCoroutine(UserManager.Instance.GetFBAvatarCorotiune(m_Id, (Sprite Avatar) =>
        {
            if (Avatar)
            {
                // Only a returned sprite replaces the current one; otherwise the image keeps what
                // it had.
                AvatarImage.sprite = Avatar;
            }
        }));
    }
    // -------------------------------------------------------------------- //
}
