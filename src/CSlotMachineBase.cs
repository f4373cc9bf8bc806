using UnityEngine;

public class CSlotMachineBase : MonoBehaviour
{
    // Shared by the lobby, tournament and slot scenes.
    public static float DisplayAspect = 16f / 9f;
    public static string AntiCheatCryptoKey = "SlotMachine";
}
