using UnityEngine;

namespace Interactables
{
    /// <summary>
    /// The indicator over a guest; TurnedOn shows or hides its mark.
    /// </summary>
    public class BIllboard : MonoBehaviour
    {
        [SerializeField] private GameObject mark;

        private bool turnedOn;

        public bool TurnedOn
        {
            get
            {
                return turnedOn;
            }
            set
            {
                turnedOn = value;
                mark.SetActive(value);
            }
        }
    }
}
