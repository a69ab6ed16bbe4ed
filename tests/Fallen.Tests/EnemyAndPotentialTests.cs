/*
 * Checks enemy setup and aggro tracking in a started scene, then the potentials: goals on an item
 * that count kills, hits, deaths, cooldown uses or aggro time toward a target and move the item to
 * its next ability tier. The later tests skip the full scene. They build single components with
 * Asleep or new GameObjects, then call the counting methods or fire Game.Triggers by hand, so each
 * rule is checked against its own numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGame;
using Fallen.Abilities;
using Fallen.Effects;
using Fallen.Entities;
using Fallen.Potentials;
using RAIN.Core;
using RAIN.Perception.Sensors;
using UnityEngine;
using Xunit;

namespace Fallen.Tests
{
    public class EnemyAndPotentialTests : EngineTest
    {
        [Fact]
        public void EnemyDataSetsUpTheEnemyAndFeedsItsAi()
        {
            var scene = Started();
            var enemy = Enemy(scene);
            var ai = scene.Enemy.GetComponentInChildren<AIRig>().AI;
            // These are the values the enemy data pushes into the entity and into the AI's sensor
            // and working memory. The adjusted speed asked with true is 3, against a currentSpeed
            // of 2.
            Assert.Equal(3f, enemy.MaxHealth);
            Assert.Equal(3f, enemy.Health);
            Assert.Equal(5f, ((VisualSensor)ai.Senses.Sensors[0]).Range);
            Assert.Equal(3f, ai.WorkingMemory.GetItem<float>("closeDistance"));
            Assert.Equal(2f, ai.WorkingMemory.GetItem<float>("currentSpeed"));
            Assert.Equal(3f, scene.Enemy.GetAdjustedSpeed(true));

            Walk(1f, 0f, 1f);
            // Once the walk puts the player in reach, the alternate attack leaves the player's
            // health at 3 and the normal attack takes exactly one point.
            scene.Enemy.OnAltAttack(null);
            Assert.Equal(3f, Player(scene).Health);
            scene.Enemy.OnAttack(null);
            Assert.Equal(2f, Player(scene).Health);

            // Stopping movement reaches the AI on the next frame: its motor is stopped once and
            // currentSpeed drops to 0.
            enemy.SetMoveStatus(false);
            EngineLoop.Frame();
            Assert.Equal(1, ai.Motor.stops);
            Assert.Equal(0f, ai.WorkingMemory.GetItem<float>("currentSpeed"));
        }

        [Fact]
        public void AggroTrackerHoldsEachEnemyOnce()
        {
            var scene = Load();
            var tracker = scene.Root.GetComponentInChildren<PlayerAggroTracker>();
            var enemy = scene.Enemy.gameObject;

            // The same enemy aggroing twice is held only once, so a single deaggro clears it.
            Game.Triggers.AggroPlayer.Invoke(enemy);
            Game.Triggers.AggroPlayer.Invoke(enemy);
            Assert.True(tracker.IsAggroing(enemy));
            Game.Triggers.DeaggroPlayer.Invoke(enemy);
            Assert.False(tracker.PlayerHasAggro);

            Game.Triggers.AggroPlayer.Invoke(enemy);
            // Disabling and re-enabling the tracker empties it, even though an enemy is still
            // aggroing.
            tracker.enabled = false;
            tracker.enabled = true;
            Assert.False(tracker.PlayerHasAggro);
        }

        [Fact]
        public void AKillCompletesThePotentialAndAddsTheNextAbility()
        {
            var scene = Started();
            var item = Player(scene).EquippedItems[0];
            Potential achieved = null;
            Game.Triggers.PotentialAchieved.AddListener((p, i) => achieved = p);
            Assert.Equal("I", scene.Potentials.Tier.text);
            Assert.Equal("Defeat a foe without taking damage", scene.Potentials.SubBars[0].Description.text);
            scene.Potentials.OnItemChanged(null);
            Assert.Equal(0f, scene.Potentials.Group.alpha);

            Walk(1f, 0f, 1f);
            // Three presses half a second apart take down the three-health enemy without the
            // player being hit, which completes the item's potential.
            for (var i = 0; i < 3; i++)
            {
                Press("Fire1");
                EngineLoop.Run(0.5f);
            }

            Assert.Same(item, achieved.OwningItem);
            // Completing the potential moves the item to tier index 1, shown as II, and makes Ruin
            // the secondary attack on the button.
            Assert.Equal(1, item.CurrentPotentialTier);
            Assert.Empty(item.Potentials);
            Assert.Equal("Ruin", item.ActiveAbilities.Single(a => a.Style == ActiveAbility.AbilityStyle.Secondary).DisplayName);
            Assert.True(item.Abilities.All(a => a.enabled));
            Assert.Equal("II", scene.Potentials.Tier.text);
            Assert.Equal(0f, scene.Potentials.Group.alpha);
            Assert.Equal("Ruin", scene.Buttons.AltAttackText.text);

            item.PotentialTiers[0].AddPotentialsToItem(item);
            item.FinalizeRefresh();
            item.AdvancePotentialTier();
            EngineLoop.Frame();
            Assert.Equal("III", scene.Potentials.Tier.text);
            Assert.Empty(item.Potentials);
            // A tier that offers only the potential already achieved adds nothing, not even an
            // inactive copy, which the includeInactive search would find.
            new PotentialTier { PossiblePotentials = new[] { achieved }, PossibleAbilityAdders = new AbilityAdder[0] }.AddPotentialsToItem(item);
            Assert.Empty(item.GetComponentsInChildren<Potential>(true));
        }

        [Fact]
        public void ARootedKillCountsAndTheRootWearsOff()
        {
            var scene = Started();
            var enemy = Enemy(scene);
            var strike = Player(scene).EquippedItems[0].ActiveAbilities[0];
            strike.Effect = new GameObject("Roots");
            // The template is deactivated while its component is added, because AddComponent wakes
            // a MonoBehaviour at once on an active object. It is then parked under the scene's
            // Prefabs with its local values kept.
            strike.Effect.SetActive(false);
            strike.Effect.AddComponent<RootDurationEffect>().Duration = 0.4f;
            strike.Effect.SetActive(true);
            strike.Effect.transform.SetParent(scene.Prefabs, false);
            var rooted = new GameObject("Rooted").AddComponent<PlayerKillRootedPotential>();
            rooted.Target = 5;
            Walk(1f, 0f, 1f);

            Press("Fire1");
            EngineLoop.Frame();
            // The first hit roots the enemy by the next frame. With a duration of 0.4 s, after 0.5
            // s the root has worn off and its effect object is gone.
            Assert.False(enemy.CanMove);
            EngineLoop.Run(0.5f);
            Assert.True(enemy.CanMove);
            Assert.Null(enemy.GetComponentInChildren<RootDurationEffect>());
            Press("Fire1");
            EngineLoop.Run(0.5f);
            // The third hit kills the enemy, and the rooted potential counts the kill straight
            // away, with no frame run.
            Press("Fire1");
            Assert.Equal(1, rooted.Achieved);
        }

        [Fact]
        public void KillFiltersCountOnlyThePlayersQualifyingKills()
        {
            BareGame();
            var player = Asleep<PlayerEntity>();
            var enemy = Asleep<Entity>();
            player.MaxHealth = 4;
            // A health of 1 out of 4 is 0.25, the top edge of the range, so the bound is
            // inclusive. At 2 out of 4, which is 0.5, the kill no longer counts.
            player.Health = 1;
            var byPlayer = new AbilityContext { Source = player, AbilityExecutionId = 1 };
            var byEnemy = new AbilityContext { Source = enemy };

            var health = Asleep<PlayerKillWithHealthPotential>();
            health.HealthPercentageRange = new Vector2(0f, 0.25f);
            Assert.True(health.CountThisKill(enemy, byPlayer));
            // Only the player's kills of others count; the player as victim and a kill by the
            // enemy are both refused.
            Assert.False(health.CountThisKill(player, byPlayer));
            Assert.False(health.CountThisKill(enemy, byEnemy));
            player.Health = 2;
            Assert.False(health.CountThisKill(enemy, byPlayer));

            var quality = Asleep<PlayerKillWithQualityPotential>();
            quality.Quality = ScriptableObject.CreateInstance<Quality>();
            // A kill counts only once the victim carries the required quality. The rooted filter
            // refuses this enemy.
            Assert.False(quality.CountThisKill(enemy, byPlayer));
            enemy.Qualities = new List<Quality> { quality.Quality };
            Assert.True(quality.CountThisKill(enemy, byPlayer));
            Assert.False(Asleep<PlayerKillRootedPotential>().CountThisKill(enemy, byPlayer));

            var single = Asleep<PlayerKillWithSingleAttackPotential>();
            single.Target = 9;
            // Kills from the same ability execution add up, to 2 for execution 1. A kill from
            // execution 2 starts the count again at 1.
            single.OnEntityDefeated(enemy, byPlayer);
            single.OnEntityDefeated(enemy, byPlayer);
            Assert.Equal(2, single.Achieved);
            single.OnEntityDefeated(enemy, new AbilityContext { Source = player, AbilityExecutionId = 2 });
            Assert.Equal(1, single.Achieved);

            var untouched = Asleep<PlayerKillWithoutDamagePotential>();
            untouched.Target = 9;
            // One clean kill gives 1. Damage to the enemy and healing of the player leave it
            // unchanged, while damage to the player resets it to 0.
            untouched.OnEntityDefeated(enemy, byPlayer);
            untouched.OnEntityTakesDamage(enemy, byPlayer, -1f, 1f);
            untouched.OnEntityTakesDamage(player, byEnemy, 1f, 3f);
            Assert.Equal(1, untouched.Achieved);
            untouched.OnEntityTakesDamage(player, byEnemy, -1f, 1f);
            Assert.Equal(0, untouched.Achieved);
        }

        [Fact]
        public void HitPotentialsCountHitsFromBehindOrByHealth()
        {
            var player = Asleep<PlayerEntity>();
            var enemy = Asleep<Entity>();
            player.SelfTransform = player.transform;
            enemy.SelfTransform = enemy.transform;
            player.SpriteDirectionSync = Asleep<SpriteDirectionSync>();
            var hit = new AbilityContext { Source = enemy };
            var rear = Asleep<GetHitInRearPotential>();

            // With the enemy at (-1, 0, -1), a hit counts as from behind when the player faces Up
            // or Right. With the enemy at (1, 0, 1), it counts when the player faces Down or Left.
            foreach (var (x, behind) in new[] { (-1f, new[] { true, true, false, false }), (1f, new[] { false, false, true, true }) })
            {
                enemy.transform.position = new Vector3(x, 0f, x);
                var facings = new[] { Facing.Up, Facing.Right, Facing.Down, Facing.Left };
                Assert.Equal(behind, facings.Select(f => { player.SpriteDirectionSync.CurrentDirection = f; return rear.CountThisHit(player, hit); }));
            }
            Assert.False(rear.CountThisHit(enemy, new AbilityContext { Source = player }));
            player.SpriteDirectionSync.CurrentDirection = Facing.Undefined;
            Assert.Throws<ArgumentOutOfRangeException>(() => rear.CountThisHit(player, hit));

            var weak = Asleep<GetHitWithHealthPotential>();
            weak.HealthPercentageRange = new Vector2(0f, 0.5f);
            enemy.MaxHealth = 4;
            enemy.Health = 2;
            // The health range is read from the attacker. The enemy at 2 out of 4, which is 0.5,
            // lies inside [0, 0.5]; at 3 out of 4 it does not.
            Assert.True(weak.CountThisHit(player, hit));
            weak.Target = 9;
            // A rise in health is ignored and a drop is counted, which gives 1.
            weak.OnEntityHealthChanged(player, hit, 1f, 3f);
            weak.OnEntityHealthChanged(player, hit, -1f, 2f);
            Assert.Equal(1, weak.Achieved);
            enemy.Health = 3;
            Assert.False(weak.CountThisHit(player, hit));
        }

        [Fact]
        public void DeathAndCooldownPotentialsCountTheirEvents()
        {
            BareGame();
            var player = Asleep<PlayerEntity>();
            var wielder = Asleep<Entity>();
            var item = new GameObject("Item").AddComponent<Item>();
            // The item hangs under the wielder, so deaths dealt by that wielder are the ones this
            // potential counts.
            item.transform.SetParent(wielder.transform);
            var byWielder = new AbilityContext { Source = wielder };

            var deaths = new GameObject("Deaths").AddComponent<PlayerDeadByWielderPotential>();
            deaths.Target = 9;
            deaths.OwningItem = item;
            // The potential still counts while disabled, and a death the player deals to itself is
            // ignored, which leaves 1.
            deaths.enabled = false;
            deaths.enabled = true;
            deaths.enabled = false;
            Game.Triggers.PlayerDeath.Invoke(player, byWielder);
            Game.Triggers.PlayerDeath.Invoke(player, new AbilityContext { Source = player });
            Assert.Equal(1, deaths.Achieved);
            // Once destroyed, which takes a frame, the potential is no longer reached by further
            // deaths.
            UnityEngine.Object.Destroy(deaths.gameObject);
            EngineLoop.Frame();
            Game.Triggers.PlayerDeath.Invoke(player, byWielder);
            Assert.Equal(1, deaths.Achieved);

            var cooldown = new GameObject("Cooldown").AddComponent<PlayerAbilityOnCooldownPotential>();
            cooldown.Target = 4;
            Game.Triggers.PlayerAbilityUsedOnCooldown.Invoke(null);
            // One use against a target of 4 gives 0.25. A target of 0 reports 0 instead of
            // dividing by zero.
            Assert.Equal(0.25f, cooldown.CompletedPercentage);
            cooldown.Target = 0;
            Assert.Equal(0f, cooldown.CompletedPercentage);

            var aggro = new GameObject("Aggro").AddComponent<PlayerAggroPotential>();
            aggro.AggroDuration = 2f;
            Game.Triggers.AggroPlayer.Invoke(wielder.gameObject);
            EngineLoop.Run(1f);
            // Aggro time fills up toward AggroDuration: one second out of two is 0.5, checked to
            // one decimal place. A deaggro resets it to 0 by the next frame.
            Assert.Equal(0.5f, aggro.CompletedPercentage, 1);
            Game.Triggers.DeaggroPlayer.Invoke(wielder.gameObject);
            EngineLoop.Frame();
            Assert.Equal(0f, aggro.CompletedPercentage);
        }
    }
}
