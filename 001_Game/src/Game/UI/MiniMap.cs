/*
 * Lets the player centre the view on one of up to four platforms through toggles plat0 to plat3,
 * using the constructor's usher. Awake hides the whole minimap for a 1x1 layout and hides the
 * toggles for platforms the grid lacks. OnPlatformSelected checks the toggles in a fixed order and
 * centres on the first one that is on.
 */
using Game.Facades;
using Game.Logic.Gameplay.Constructor;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class MiniMap : MonoBehaviour
    {
        Toggle plat00Tgl;
        Toggle plat01Tgl;
        Toggle plat10Tgl;
        Toggle plat11Tgl;

        /// <summary>
        /// The usher is fetched from the gameplay facade on every access.
        /// </summary>
        IModelsUsher Usher { get { return AbstractFacade<GameplayFacade>.Instance.GetConstructor().UsherStrategy; } }

        void Awake()
        {

            int widthPlats = Usher.NumWidthPlatforms;
            int depthPlats = Usher.NumDepthPlatforms;

            if(depthPlats==1 && widthPlats==1)
            {
                gameObject.SetActive(false);
                return;
            }


            plat00Tgl = transform.Find("plat0").GetComponent<Toggle>();
            plat01Tgl = transform.Find("plat1").GetComponent<Toggle>();
            plat10Tgl = transform.Find("plat2").GetComponent<Toggle>();
            plat11Tgl = transform.Find("plat3").GetComponent<Toggle>();

            // plat2 needs more than one platform in width, plat1 needs more than one in depth, and
            // plat3 needs both.
            plat10Tgl.gameObject.SetActive(widthPlats> 1);
            plat01Tgl.gameObject.SetActive(depthPlats > 1);
            plat11Tgl.gameObject.SetActive(widthPlats> 1 && depthPlats > 1);
        }

        public void OnPlatformSelected()
        {
            if (plat00Tgl.isOn)
            {
                Usher.CenterAtPlatform("00", 0,0);
            }
            else if (plat01Tgl.isOn)
            {
                // The numeric arguments are in the reverse order of the id string: "01" passes 1,0
                // and "10" passes 0,1.
                Usher.CenterAtPlatform("01", 1,0);
            }
            else if (plat10Tgl.isOn)
            {
                Usher.CenterAtPlatform("10", 0,1);
            }
            else if (plat11Tgl.isOn)
            {
                Usher.CenterAtPlatform("11", 1,1);
            }
            else
            {
                // Reached only when no toggle is on.
                Debug.LogError("WAT");
            }
        }
    }
}
