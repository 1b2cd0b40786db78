/*
 * Holds the serialized hand and effect objects of a tutorial display and returns them by HandType.
 * Removing a bomb hand clears only this reference, so later lookups return null while the object
 * itself stays in the scene.
 */
using UnityEngine;

namespace LandaRen
{
    public class DisplayHands : MonoBehaviour
    {
        [SerializeField] private GameObject handCubes;
        [SerializeField] private GameObject handHud;
        [SerializeField] private GameObject handBomb1;
        [SerializeField] private GameObject handBomb2;
        [SerializeField] private GameObject effects;

        public GameObject HandCubes { get { return handCubes; } }
        public GameObject HandHud { get { return handHud; } }
        public GameObject HandBomb1 { get { return handBomb1; } }
        public GameObject HandBomb2 { get { return handBomb2; } }
        public GameObject Effects { get { return effects; } }

        /// <summary>
        /// The object itself is untouched; it is only forgotten here.
        /// </summary>
        public void RemoveHandBomb1()
        {
            handBomb1 = null;
        }

        public void RemoveHandBomb2()
        {
            handBomb2 = null;
        }

        /// <summary>
        /// Types without a case, and removed bomb hands, yield null.
        /// </summary>
        public GameObject GetHand(HandType hType)
        {
            GameObject retObj = null;

            switch(hType)
            {
                case HandType.HAND_CUBES:
                    retObj = HandCubes;
                    break;
                case HandType.HAND_HUD:
                    retObj = HandHud;
                    break;
                case HandType.HAND_BOMB1:
                    retObj = HandBomb1;
                    break;
                case HandType.HAND_BOMB2:
                    retObj = HandBomb2;
                    break;
                case HandType.EFFECTS:
                    retObj = Effects;
                    break;
            }

            return retObj;
        }

        /// <summary>
        /// Missing hands are skipped without error.
        /// </summary>
        public void SetActive(HandType hType, bool active)
        {
            GameObject hand = GetHand(hType);
            if(hand != null)
            {
                hand.SetActive(active);
            }
        }
    }

}
