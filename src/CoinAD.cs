using UnityEngine;

public class CoinAD : MonoBehaviour
{
    //the coin icon of the icon ad
    public GameObject CoinUI;
}
