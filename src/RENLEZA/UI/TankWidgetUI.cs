/*
 * Fills a widget's name label and icon sprite from the tank selected in TankDataManager when the
 * component starts.
 */
using UnityEngine;

namespace RENLEZA.UI
{
    public class TankWidgetUI : MonoBehaviour
    {
        public UILabel nameLabel;
        public UISprite iconSprite;

        private void Start()
        {
            TankData td = TankDataManager.instance.selectedTank;
            nameLabel.text = td.tankName;
            iconSprite.spriteName = td.tankIcon.name;
        }
    }
}
