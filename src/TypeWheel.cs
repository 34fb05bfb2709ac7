/*
 * On enabling, gives its wheel part this object as the wheel model together with its radius value.
 */
using UnityEngine;

public class TypeWheel : MonoBehaviour
{
    [SerializeField] private float ValueCharacteristic;
    [SerializeField] private PartCarWheel partCarWheel;

     private void OnEnable()
     {
         partCarWheel.SetRadius(ValueCharacteristic,gameObject.transform);
     }
}
