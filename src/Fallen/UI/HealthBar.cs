/*
 * Mirrors one entity's health in a slider and/or fill image and shows the icon of the first item
 * that entity has looted. SetEntity moves the health and loot listeners from the old entity to the
 * new one and syncs the display at once. After that, the entity's events keep the display current.
 * Each display element is optional and skipped when unset.
 */
using UnityEngine;
using UnityEngine.UI;
using Fallen.Entities;
using Fallen.Abilities;

namespace Fallen.UI
{
    public class HealthBar : MonoBehaviour
    {
        #region Variables
        public Slider HealthSlider;
        public Image HealthFilImage;
        public Image LootIndicator;
        
        public Entity TrackedEntity;
        #endregion

        public void OnEnable()
        {
            // Listening resumes on enable only if an entity has already been assigned, for example
            // one set in the inspector.
            if(this.TrackedEntity)
            {
                this.TrackedEntity.EntityHealthChanged.AddListener(this.OnEntityHealthChanged);
                this.TrackedEntity.EntityLootChanged.AddListener(this.OnEntityLootChanged);
            }
        }

        public void OnDisable()
        {
            if(this.TrackedEntity)
            {
                this.TrackedEntity.EntityHealthChanged.RemoveListener(this.OnEntityHealthChanged);
                this.TrackedEntity.EntityLootChanged.RemoveListener(this.OnEntityLootChanged);
            }
        }
        
        public void SetEntity(Entity newEntity)
        {
            // Listeners are taken off the previous entity first so it no longer updates this bar.
            if(this.TrackedEntity)
            {
                this.TrackedEntity.EntityHealthChanged.RemoveListener(this.OnEntityHealthChanged);
                this.TrackedEntity.EntityLootChanged.RemoveListener(this.OnEntityLootChanged);
            }
            
            this.TrackedEntity = newEntity;
            
            if(this.HealthSlider)
            {
                this.HealthSlider.maxValue = this.TrackedEntity.MaxHealth;
                this.HealthSlider.value = this.TrackedEntity.Health;
            }

            if(this.HealthFilImage)
            {
                this.HealthFilImage.fillAmount = this.TrackedEntity.HealthPercentage;
            }

            this.TrackedEntity.EntityHealthChanged.AddListener(this.OnEntityHealthChanged);
            
            // Called directly once so the indicator matches the entity's current loot before any
            // change event arrives.
            this.OnEntityLootChanged(newEntity);
            this.TrackedEntity.EntityLootChanged.AddListener(this.OnEntityLootChanged);
        }
        
        /// <summary>
        /// The arguments are ignored; values are read back from the tracked entity.
        /// </summary>
        public void OnEntityHealthChanged(Entity entity, AbilityContext context, float delta, float current)
        {
            if(this.HealthSlider)
            {
                this.HealthSlider.value = this.TrackedEntity.Health;
            }
            
            if(this.HealthFilImage)
            {
                this.HealthFilImage.fillAmount = this.TrackedEntity.HealthPercentage;
            }
        }
        
        public void OnEntityLootChanged(Entity entity)
        {
            if(this.LootIndicator)
            {
                // With several looted items only the first item's icon is shown; with none the
                // indicator is hidden.
                if(this.TrackedEntity.LootedItems.Length > 0)
                {
                    this.LootIndicator.gameObject.SetActive(true);
                    this.LootIndicator.overrideSprite = this.TrackedEntity.LootedItems[0].Icon;
                }
                else
                {
                    this.LootIndicator.gameObject.SetActive(false);
                }
            }
        }
    }
}
