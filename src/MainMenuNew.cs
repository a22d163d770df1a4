using UnityEngine;

public class MainMenuNew : MonoBehaviour
{
    //true: the player left a level with Next
    public static bool isNextPressed;
    public GameObject tip;
}
