using UnityEngine;

public class LevelSelection : MonoBehaviour
{
    //0-based index of the level being played
    public static int selectedLvlIdx;
}
