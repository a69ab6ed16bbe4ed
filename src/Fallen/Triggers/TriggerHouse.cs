/*
 * Groups one instance of each game event so publishers and subscribers share the same channels.
 * Every field is created with the component, so AddListener and Invoke never meet a null event.
 */
using Fallen.Abilities;
using Fallen.Entities;
using Fallen.Potentials;
using UnityEngine;

namespace Fallen.Triggers
{
    public class TriggerHouse : MonoBehaviour
    {
        public StepsWalked StepsWalked = new StepsWalked();
        public PlayerAbilityUsedOnCooldown PlayerAbilityUsedOnCooldown = new PlayerAbilityUsedOnCooldown();
        /// <summary>
        /// Three channels share the PlayerDeath signature. PlayerDeadPotential listens only to the
        /// plain PlayerDeath one, not to PreDrop or FadeOut.
        /// </summary>
        public PlayerDeath PlayerDeathPreDrop = new PlayerDeath();
        public PlayerDeath PlayerDeathFadeOut = new PlayerDeath();
        public PlayerDeath PlayerDeath = new PlayerDeath();
        public PlayerRespawn PlayerRespawn = new PlayerRespawn();
        public EntityCreated EntityCreated = new EntityCreated();
        public EntityHealthChanged EntityHealthChanged = new EntityHealthChanged();
        public EntityDefeated EntityDefeated = new EntityDefeated();
        public ItemCreated ItemCreated = new ItemCreated();
        public PotentialAchieved PotentialAchieved = new PotentialAchieved();
        public GameStart GameStart = new GameStart();
        public GameEnd GameEnd = new GameEnd();
        public ItemEquipped ItemEquipped = new ItemEquipped();
        public ItemChanged ItemChanged = new ItemChanged();
        public AbilityUsed AbilityUsed = new AbilityUsed();
        public AggroPlayer AggroPlayer = new AggroPlayer();
        public DeaggroPlayer DeaggroPlayer = new DeaggroPlayer();
        public EnteredArea EnteredArea = new EnteredArea();
        public PopupMenu PopupMenu = new PopupMenu();
    }
}
