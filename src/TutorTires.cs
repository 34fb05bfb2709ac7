/*
 * Checks a tire scrollbar every frame. Once its value is within 0.15 of the target, it snaps the
 * RCC mobile tire-release scrollbar to the target and closes step NextIndextutor - 1. It then
 * either shows step NextIndextutor or completes the mission.
 */
using UnityEngine;
using UnityEngine.UI;
public class TutorTires : MonoBehaviour
{
    [SerializeField]
    private bool isNextStep;
    [SerializeField]
    private int NextIndextutor;
    private RCC_MobileButtons mobileButtons;
    [SerializeField]
    private Scrollbar tireScrollbar;
    [SerializeField]
    private float NeedVauleScrollBar = 0.14f;

    private void Awake()
    {
        mobileButtons = FindObjectOfType<RCC_MobileButtons>();
    }
    void Update()
    {
        // With the target at 0.14, any value from -0.01 to 0.29 passes, so a 0..1 scrollbar at
        // 0.25 counts as reached.
        if(Mathf.Abs(tireScrollbar.value - NeedVauleScrollBar) > 0.15f) return;

            mobileButtons.tireReleaseScrollbar.value = NeedVauleScrollBar;
            TutorController.instance.CloseStep(NextIndextutor - 1);
            if (isNextStep)
            {
                TutorController.instance.ShowStep(NextIndextutor);
            }
            else
        {
            GameManager.Instance.TaskController.CompleteMission();
        }
    }
}
