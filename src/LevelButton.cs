/*
 * Locks or unlocks a level button from saved completion: button 1 is always playable, and any
 * other is disabled and shows its lock image until the key complete<num> is nonzero; a missing key
 * reads as 0, so that button stays locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    public int num;
    public Text number;
    public Image locked;

    void Start()
    {
        if (num != 1)
        {
            if (PlayerPrefs.GetInt("complete" + num) == 0)
            {
                GetComponent<Button>().interactable = false;
                locked.gameObject.SetActive(true);
                number.gameObject.SetActive(false);
            }
            else
            {
                GetComponent<Button>().interactable = true;
                locked.gameObject.SetActive(false);
                number.gameObject.SetActive(true);
            }
        }
        else
        {
            GetComponent<Button>().interactable = true;
            locked.gameObject.SetActive(false);
            number.gameObject.SetActive(true);
        }
    }

    void Update()
    {

    }
}
