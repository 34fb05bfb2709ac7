/*
 * Turns collisions reported by the car controller into damage on one car part, keeps the scene
 * parts in step with the saved damage data of the current car, and ends the game when a part falls
 * to the configured minimum. The contact point becomes a signed angle around the car's up axis,
 * the angle picks a side, the side maps to a part, and the car's speed sets the amount. Listeners
 * on DamagePartAction receive the part, its new condition and whether the change came from a hit
 * (true) or a load (false).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarDamageSystem : MonoBehaviour
{
    /// <summary>
    /// Set in the inspector; each entry's NamePart needs a matching saved part record, or loading
    /// and writing back throw.
    /// </summary>
    [SerializeField] private List<CarPart> _carParts;
    private float _minConditionPart;

    private RCC_CarControllerV3 _rccCarControllerV3;
    /// <summary>
    /// Maps a collision side to the part it harms; a side with no entry here makes ApplyDamage
    /// throw.
    /// </summary>
    Dictionary<SideEnum, PartCarDamageEnum> _relationSideAndPartCar;

   public Action<PartCarDamageEnum,float,bool> DamagePartAction;
   public Action<PartCarDamageEnum> BreakagePartAction;

   private void Start()
   {
      _rccCarControllerV3 = gameObject.GetComponent<RCC_CarControllerV3>();

      // A part at or below this condition counts as broken.
      _minConditionPart = PlayerData.SettingDamage.MinimumСonditionPart;
      
      _relationSideAndPartCar = new Dictionary<SideEnum, PartCarDamageEnum>()
      {
         {SideEnum.Front,PartCarDamageEnum.Engine},
         {SideEnum.FrontLeft,PartCarDamageEnum.WheelFrontLeft},
         {SideEnum.FrontRight,PartCarDamageEnum.WheelFrontRight},
         {SideEnum.BackLeft,PartCarDamageEnum.WheelBackLeft},
         {SideEnum.BackRight,PartCarDamageEnum.WheelBackRight}
      };
      LoadConditionPartCar();
      // Loads the saved conditions again one second later, so listeners added to DamagePartAction
      // after Start also receive them.
      Invoke("ReloadConditionPartCar",1f);
      _rccCarControllerV3.CollisionAction += CollisionCar;
       // Any breakage ends the game, whichever part broke.
       BreakagePartAction += CarBreakage;
   }

   private void ReloadConditionPartCar()
   {
      LoadConditionPartCar();

   }

   private void CarBreakage(PartCarDamageEnum partDamage)
   {
      GameManager.Instance.GameOver(CauseOfDeath.brokenCar);
   }

   public void LoadConditionPartCar()
    {
       // Reads the in-use car on each call, so a load follows a car switch.
       CarTypeEnum carType =  PlayerData.CarInformation.CurrentCar.CarType;
       foreach (var carPart in _carParts)
       {
          // Copying the saved condition into a part also pushes it to that part's PartCar
          // component.
          carPart.SetConditionPartCar(PlayerData.CarInformation.FindDamageInformationCar(carType).PartInformationCarList.Find(parts =>
             parts.NamePart == carPart.NamePart).ConditonalPart);
          if (DamagePartAction != null)
          {
             DamagePartAction.Invoke(carPart.NamePart,carPart.ConditionPart,false);
          }
       }

    }

   private void CollisionCar(Vector3 pointContact)
   {
      // The car's forward direction in world space; scaling it by 100 only lengthens it and leaves
      // the angle unchanged.
      Vector3 side = transform.TransformDirection(new Vector3(0f, 0f, 1f));
      Vector3 point = pointContact - gameObject.transform.position;
      // Flattening to the ground plane makes the angle a pure heading: 0 is straight ahead,
      // positive to the right, negative to the left, up to ±180 behind.
      point = new Vector3(point.x, 0, point.z);
      side *= 100;
      var angle = Vector3.SignedAngle(side, point, Vector3.up);

      ApplyDamage(PlayerData.SettingDamage.GetSide(angle),CalculationDamage());
   }

   private float CalculationDamage()
   {
      // Damage depends only on speed, through the table in SettingDamageSystem.
      return PlayerData.SettingDamage.Damage(_rccCarControllerV3.speed);
   }
   
   private void ApplyDamage(SideEnum side,float countDamage)
   {
      var part = _relationSideAndPartCar[side];
      foreach (var carPart in _carParts)
      {
         if (carPart.NamePart == part)
         {
            carPart.ChangeConditionPartCar(-countDamage);
            // Written back at once, so the save a breakage makes holds this hit.
            PlayerData.CarInformation.FindDamageInformationCar(PlayerData.CarInformation.CurrentCar.CarType)
               .PartInformationCarList.Find(info => info.NamePart == part).ConditonalPart = carPart.ConditionPart;
            if (DamagePartAction != null)
            {
               DamagePartAction.Invoke(carPart.NamePart,carPart.ConditionPart,true);
            }

            // Breakage fires on every hit that leaves the part at or below the minimum.
            if (carPart.ConditionPart <= _minConditionPart)
            {
               if (BreakagePartAction != null)
               {
                  BreakagePartAction.Invoke(carPart.NamePart);
               }
            }
         }
      }

      // Copies every part's condition back to the saved data, not only the part that was hit.
      CarTypeEnum carType =  PlayerData.CarInformation.CurrentCar.CarType;
      foreach (var carPart in _carParts)
      {
         PlayerData.CarInformation.FindDamageInformationCar(carType).PartInformationCarList.Find(part =>
            part.NamePart == carPart.NamePart).ConditonalPart = carPart.ConditionPart;
      }
      
   }

   /// <summary>
   /// Resets only the scene parts; the saved damage data keeps its values until the next hit writes
   /// them back.
   /// </summary>
   [ContextMenu("Repear")]
   public void RepairAllPart()
   {
      foreach (var part in _carParts)
      {
         part.SetConditionPartCar(100);
      } 
   }
}
