/*
 * Shows one participant row: the position and name joined as "3.Name", the score, and an avatar
 * fetched by the given Facebook id. SetData fills everything in one call. The avatar arrives later
 * through a callback, and the current image stays in place when no sprite comes back.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using GameSparks.Core;
// -------------------------------------------------------------------- //
// -------------------------------------------------------------------- //
public class CTournamentParticipantUI : MonoBehaviour
{
    private static Dictionary<string, Sprite> CashFBAvatar;

    public Text PositionNameText;
    public Text ScoreText;
    public Image AvatarImage;
    // -------------------------------------------------------------------- //
    private string m_FBId;
    // -------------------------------------------------------------------- //
    public void SetData(int _Position, string _Name, string _FBId, int _Score)
    {
        PositionNameText.text       = _Position.ToString() + "." + _Name;
        m_FBId                      = _FBId;
        ScoreText.text              = _Score.ToString();

        UserManager.Instance.GetFBAvatar(m_FBId, delegate (Sprite Avatar)
        {
            if (Avatar)
            {
                AvatarImage.sprite = Avatar;
            }
        }, 210);
    }
}
