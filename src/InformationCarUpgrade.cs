/*
 * Tracks, per upgrade type, which upgrade parts a car has bought and which one is current; Clear
 * resets every part, then marks the first as bought and current.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class InformationCarUpgrade
{
    public TypeUpgradeEnum TypeUpgrade;
    public List<InformationCarUpgradePart> UpgradeParts;

    public void Clear()
    {
        foreach (var part in UpgradeParts)
        {
            part.IsBought = false;
            part.IsCurrent = false;
        }

        // An empty UpgradeParts list makes this index access throw.
        UpgradeParts[0].IsBought = true;
        UpgradeParts[0].IsCurrent = true;
    }
}

[Serializable]
public class InformationCarUpgradePart
{
    public NameUpgradeEnum NameUpgrade;
    public bool IsBought;
    public bool IsCurrent;
}
