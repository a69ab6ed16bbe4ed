/*
 * Spawns a floating health bar for each non-player entity when it is created and destroys that bar
 * when the entity is defeated, keeping the pairing in a dictionary keyed by entity. Each new bar
 * is pointed at its entity's transform through TrackWorldPosition and bound with
 * HealthBar.SetEntity. Because Unity cannot serialize a Dictionary, the serialization callbacks
 * copy it into two parallel lists before saving and rebuild it from them after loading.
 */
using UnityEngine;
using System.Collections.Generic;
using Fallen.Entities;
using Fallen.Abilities;

namespace Fallen.UI
{
    public class HealthBars : MonoBehaviour, ISerializationCallbackReceiver
    {
        #region Variables
        public RectTransform CanvasTransform;
        public GameObject HealthBar;

        /// <summary>
        /// HealthBarInstances and TrackedEntities are parallel: entries at the same index form one
        /// pair of the dictionary.
        /// </summary>
        public List<HealthBar> HealthBarInstances;
        public List<Entity> TrackedEntities;
        public Dictionary<Entity, HealthBar> EntityToHealthBars;
        #endregion

        #region Hooks
        public void OnEnable()
        {
            CoreGame.Game.Triggers.EntityCreated.AddListener(this.OnEntityCreated);
            CoreGame.Game.Triggers.EntityDefeated.AddListener(this.OnEntityDefeated);
        }

        public void OnDisable()
        {
            CoreGame.Game.Triggers.EntityCreated.RemoveListener(this.OnEntityCreated);
            CoreGame.Game.Triggers.EntityDefeated.RemoveListener(this.OnEntityDefeated);
        }

        public void OnEntityCreated(Entity newEntity)
        {
            // The player is skipped here; its bar is the HUD's, bound on respawn.
            if(newEntity is PlayerEntity)
            {
                return;
            }
            
            GameObject healthBarObject = GameObject.Instantiate(this.HealthBar);
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the new parent.
            healthBarObject.transform.SetParent(this.transform, false);

            var trackWorld = healthBarObject.GetComponent<TrackWorldPosition>();
            trackWorld.WorldTransform = newEntity.SelfTransform;
            trackWorld.CanvasTransform = this.CanvasTransform;
            // The tracker is enabled only after both transforms are set.
            trackWorld.enabled = true;

            var healthBar = healthBarObject.GetComponent<HealthBar>();
            healthBar.SetEntity(newEntity);
            
            if(this.EntityToHealthBars == null)
            {
                this.EntityToHealthBars = new Dictionary<Entity, HealthBar>();
            }
            
            // Dictionary.Add throws on a duplicate key, so an entity may be registered only once.
            this.EntityToHealthBars.Add(newEntity, healthBar);
        }
        
        public void OnEntityDefeated(Entity newEntity, AbilityContext context)
        {
            if(newEntity is PlayerEntity)
            {
                return;
            }
            
            // The indexer throws if the entity never got a bar, so a defeat must follow a creation
            // for the same entity.
            GameObject healthBar = this.EntityToHealthBars[newEntity].gameObject;
            this.EntityToHealthBars.Remove(newEntity);
            
            Destroy(healthBar);
        }
        #endregion
        
        #region Serialization
        public void OnBeforeSerialize()
        {
            // Without a dictionary the lists are left as they were.
            if(this.EntityToHealthBars == null)
            {
                return;
            }
            
            if(this.HealthBarInstances == null)
            {
                this.HealthBarInstances = new List<HealthBar>(this.EntityToHealthBars.Count);
            }
            else
            {
                this.HealthBarInstances.Clear();
                this.HealthBarInstances.Capacity = this.EntityToHealthBars.Count;
            }

            if(this.TrackedEntities == null)
            {
                this.TrackedEntities = new List<Entity>(this.EntityToHealthBars.Count);
            }
            else
            {
                this.TrackedEntities.Clear();
                this.TrackedEntities.Capacity = this.EntityToHealthBars.Count;
            }
            
            var enumerator = this.EntityToHealthBars.GetEnumerator();
            
            // Example: {A: barA, B: barB} becomes TrackedEntities [A, B] and HealthBarInstances
            // [barA, barB], both in the dictionary's enumeration order.
            while(enumerator.MoveNext())
            {
                this.TrackedEntities.Add(enumerator.Current.Key);
                this.HealthBarInstances.Add(enumerator.Current.Value);
            }
        }

        public void OnAfterDeserialize()
        {
            if(this.TrackedEntities == null
            || this.HealthBarInstances == null)
            {
                return;
            }
            
            if(this.EntityToHealthBars == null)
            {
                this.EntityToHealthBars = new Dictionary<Entity, HealthBar>(this.TrackedEntities.Count);
            }
            else
            {
                this.EntityToHealthBars.Clear();
            }
            
            // Pairs are rebuilt by index, so the two lists must have matching order, and
            // HealthBarInstances needs at least as many entries as TrackedEntities.
            for(int i = 0; i < this.TrackedEntities.Count; i++)
            {
                this.EntityToHealthBars.Add(this.TrackedEntities[i], this.HealthBarInstances[i]);
            }
        }
        #endregion
    }
}
