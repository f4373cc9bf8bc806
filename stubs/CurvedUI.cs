// Stand-in for CurvedUI: the curved canvas keeps its angle and draws nothing.
namespace CurvedUI
{
    public class CurvedUISettings : UnityEngine.MonoBehaviour
    {
        public int Angle = 90;
        public void SetUIAngle(int _Angle) => Angle = _Angle;
    }
}
