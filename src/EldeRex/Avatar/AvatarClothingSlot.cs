/*
 * Serializable slot record. FullDataName joins slot and item with an underscore, so slot "Hat"
 * with item "cap" gives "Hat_cap".
 */
using UnityEngine;

namespace EldeRex.Avatar {
    [System.Serializable]
    public class AvatarClothingSlot {
        public string FullDataName
        {
            get
            {
                return slotName + "_" + item;
            }
        }

        public string slotName;
        public string item;
        public string title = string.Empty;
    }
}
