/*
 * Config asset listing DLC bundle names; DLCManager.Init turns each name into a file under the dlc
 * folder.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace DLCSystem
{

    [Serializable]
    public class DLCData
    {
        public string name;
    }

    public class DLCConfig : ScriptableObject
    {
        public List<DLCData> dlcList;
    }
}
