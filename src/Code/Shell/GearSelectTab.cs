/*
 * Pairs one gear data entry with a selected flag and builds the sprite name the gear screen shows
 * for it.
 */
using UnityEngine;
using Metagame;
using Holoville.HOTween;
using DarkTonic.MasterAudio;

namespace Shell
{
    public class GearSelectTab
    {
        public bool selected;

        private GearData _data;
        /// <summary>
        /// Only used as the numeric prefix of the sprite name; the gear screen passes the gear's
        /// Id.
        /// </summary>
        private int _index;

        public GearSelectTab(GearData data, int index)
        {
            _data = data;
            _index = index;
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <returns>The data.</returns>
        public GearData GetData()
        {
            return _data;
        }

        /// <summary>
        /// Gets the name of the sprite for the prev/current/next sprite
        /// </summary>
        /// <value>The name.</value>
        public string name
        {
            get
            {
                // Pads one-digit indexes with a zero. For example, index 3 on a selected board
                // gives "03_boardSwatch_Selected_Unlocked".
                string spriteName = _index < 10 ? "0" : string.Empty;
                spriteName += _index + "_";
                // Any gear type other than Skateboard gets the helmet prefix.
                spriteName += _data.gearType == GearData.GearType.Skateboard ? "boardSwatch_" : "helmetSwatch_";
                spriteName += selected ? "Selected_" : "Unselected_";
                // The suffix does not track the data's lock state; the screen shows that with a
                // lock icon.
                spriteName += "Unlocked";
                return spriteName;
            }
        }
    }
}
