/*
 * Fires a tutorial once, when a collider whose first child BoxCollider is tagged Player enters,
 * and then disables its own BoxCollider. Depending on its flags, it starts a new section, shows a
 * step, or does nothing beyond disabling itself.
 */
using UnityEngine;

public class OnTutorialTriggerEnter : MonoBehaviour
{
    [SerializeField]
    private int indexOfTutorial;
    [SerializeField]
    private bool isNewSection;
    [SerializeField]
    private bool isOnlySpown;

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponentInChildren<BoxCollider>())
        {
            if (other.GetComponentInChildren<BoxCollider>().CompareTag("Player"))
            {
                ShowTutor(indexOfTutorial);
                // The collider is disabled even when isOnlySpown suppresses the tutorial, so the
                // trigger never fires twice.
                this.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    private void ShowTutor(int index)
    {

        // With isOnlySpown set, the object serves only as a position marker, such as a section's
        // PositionStart.
        if (isOnlySpown) return;

        if (isNewSection)
        {
            TutorController.instance.StartSectionTutor(indexOfTutorial, true);
        }
        else
        {
            TutorController.instance.ShowStep(index);
        }
    }
}
