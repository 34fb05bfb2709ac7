/*
 * Per-car damage record: each car type gets a list of part conditions, created with the engine and
 * four wheels all at 100. PlayerData saves these records and builds a fresh one for any car whose
 * record is missing from the save.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class InformationCarDamage
{
    public CarTypeEnum CarType;
    public List<InformationCarParts> PartInformationCarList;

    public InformationCarDamage(CarTypeEnum carType)
    {
        PartInformationCarList = new List<InformationCarParts>();
        CarType = carType;
        PartInformationCarList.Add(new InformationCarParts(PartCarDamageEnum.Engine, 100f));
        PartInformationCarList.Add(new InformationCarParts(PartCarDamageEnum.WheelFrontLeft, 100f));
        PartInformationCarList.Add(new InformationCarParts(PartCarDamageEnum.WheelFrontRight, 100f));
        PartInformationCarList.Add(new InformationCarParts(PartCarDamageEnum.WheelBackLeft, 100f));
        PartInformationCarList.Add(new InformationCarParts(PartCarDamageEnum.WheelBackRight, 100f));
    }
}

[Serializable]
public class InformationCarParts
{
    public PartCarDamageEnum NamePart;
    public float ConditonalPart;

    public InformationCarParts(PartCarDamageEnum namePart, float conditionalPart)
    {
        NamePart = namePart;
        ConditonalPart = conditionalPart;
    }
}
