// Stand-in for the car-physics asset's RCC_MobileButtons (Realistic Car Controller), written from
// the game's calls only; not the asset's code. It only carries the tire pressure scrollbar of the
// on-screen controls.
using UnityEngine;
using UnityEngine.UI;

public class RCC_MobileButtons : MonoBehaviour
{
    public Scrollbar tireReleaseScrollbar;
}
