/*
 * Shows the progress of one potential as a fill amount, together with its description and the icon
 * and name of the ability it adds. SetPotential moves the update listener to the new potential and
 * fills every field once. After that, each update event refreshes only the fill.
 */
using UnityEngine;
using UnityEngine.UI;
using Fallen.Potentials;
using Fallen.Abilities;

namespace Fallen.UI
{
    public class PotentialBar : MonoBehaviour
    {
        #region Variables
        public Image ProgressFillImage;
        public Text Description;
        
        public Image AbilityIcon;
        public Text AbilityName;
        
        public Potential TrackedPotential;
        #endregion

        #region Hooks
        public void OnEnable()
        {
            // Listening resumes on enable only if a potential is already assigned.
            if(this.TrackedPotential)
            {
                this.TrackedPotential.PotentialUpdate.AddListener(this.OnPotentialUpdate);
            }
        }

        public void OnDisable()
        {
            if(this.TrackedPotential)
            {
                this.TrackedPotential.PotentialUpdate.RemoveListener(this.OnPotentialUpdate);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Sets the tracked potential.
        /// </summary>
        /// <param name="newPotential">New potential.</param>
        public void SetPotential(Potential newPotential)
        {
            // The previous potential's listener is removed so it no longer drives this bar.
            if(this.TrackedPotential)
            {
                this.TrackedPotential.PotentialUpdate.RemoveListener(this.OnPotentialUpdate);
            }
            
            this.TrackedPotential = newPotential;
            
            // CompletedPercentage is used directly as the fill amount, which for an Image runs
            // from 0 to 1.
            this.ProgressFillImage.fillAmount = this.TrackedPotential.CompletedPercentage;
            
            this.Description.text = this.TrackedPotential.DisplayDescription;
            
            Ability potentialAbility = this.TrackedPotential.AbilityAdder.AbilityToAdd;
            this.AbilityIcon.overrideSprite = potentialAbility.Icon;
            this.AbilityName.text = potentialAbility.DisplayName;
            
            this.TrackedPotential.PotentialUpdate.AddListener(this.OnPotentialUpdate);
        }
        
        public void OnPotentialUpdate()
        {
            // Description, icon and name are not refreshed here.
            if(this.TrackedPotential)
            {
                this.ProgressFillImage.fillAmount = this.TrackedPotential.CompletedPercentage;
            }
        }
        #endregion
    }
}
