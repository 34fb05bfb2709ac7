// Stand-in for the cross-promotion plugin's CrossPromoBanner, written from the game's calls only;
// not the plugin's code. Show() shows its banner object.
using UnityEngine;

public class CrossPromoBanner : MonoBehaviour
{
    [SerializeField] private GameObject banner;

    public void Show()
    {
        banner.SetActive(true);
        print("Cross-promo: " + banner.name + " shown");
    }
}
