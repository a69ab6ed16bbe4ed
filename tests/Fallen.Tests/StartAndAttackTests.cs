/*
 * Checks the start flow and combat on the built scene. Pressing start spawns the player holding
 * its first weapon and links it to the HUD, the camera and the whisper message, and Fire1 hits the
 * enemy in reach and then waits out a cooldown. The health facts apply AbilityContext values
 * straight to the enemy to check clamping, the reported change, immunity to hits, and a single
 * defeat event followed by delayed removal.
 */
using System.Linq;
using CoreGame;
using Fallen.Abilities;
using Fallen.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Fallen.Tests
{
    public class StartAndAttackTests : EngineTest
    {
        [Fact]
        public void StartPressSpawnsThePlayerAndHidesTheStartScreen()
        {
            var scene = Load();
            // Before start the start button holds the UI selection. About 0.6 seconds after start,
            // the start group is hidden and the selection moves to the input object.
            Assert.Same(scene.Hud.StartButtonObject, EventSystem.current.currentSelectedGameObject);
            Assert.Null(Player(scene));

            scene.Hud.StartPress();

            var player = (PlayerEntity)Player(scene);
            Assert.Equal(Vector3.zero, player.transform.position);
            Assert.Equal("Fallen", player.EquippedItems.Single().DisplayName);
            Assert.True(player.EquippedItems[0].Equipped);
            Assert.Equal(scene.Generator.PlayerColors[0], player.SpriteColorSync.ColorHolder.HeldColor);
            Assert.Same(player, scene.Hud.PlayerHealthBar.TrackedEntity);
            Assert.Same(player.transform, Camera.main.GetComponent<TrackActivePlayer>().PlayerTransform);
            Assert.True(scene.Whispers.FallenSpawn.Sent);
            Assert.Equal("Fallen", scene.WeaponInfo.ItemName.text);

            EngineLoop.Run(0.6f);
            Assert.False(scene.Hud.StartGroup.gameObject.activeSelf);
            Assert.Same(scene.Input.gameObject, EventSystem.current.currentSelectedGameObject);
        }

        [Fact]
        public void Fire1HitsTheEnemyInReachThenCoolsDown()
        {
            var scene = Started();
            var enemy = scene.Enemy.GetComponent<Entity>();
            var used = 0;
            var refused = 0;
            Game.Triggers.AbilityUsed.AddListener(a => used++);
            Game.Triggers.PlayerAbilityUsedOnCooldown.AddListener(a => refused++);
            // One second of walking right brings the player within reach of the enemy.
            Walk(1f, 0f, 1f);

            Press("Fire1");
            Assert.Equal(2f, enemy.Health);
            Assert.Equal(1, used);
            // Health drops from 3 to 2. The button's fill is 0 right after the hit and back to 1
            // after half a second, and a press in between raises the cooldown event instead of a
            // hit.
            Assert.Equal(0f, scene.Buttons.AttackImage.fillAmount, 2);

            Press("Fire1");
            Assert.Equal(2f, enemy.Health);
            Assert.Equal(1, refused);

            EngineLoop.Run(0.5f);
            Assert.Equal(1f, scene.Buttons.AttackImage.fillAmount, 2);
            Press("Fire1");
            Assert.Equal(1f, enemy.Health);
            Assert.Equal(2, used);
        }

        [Fact]
        public void HealthIsClampedAndReportedAsTheRealChange()
        {
            var scene = Started();
            var enemy = scene.Enemy.GetComponent<Entity>();
            float own = 0, global = 0;
            enemy.EntityHealthChanged.AddListener((e, c, d, h) => own = d);
            Game.Triggers.EntityHealthChanged.AddListener((e, c, d, h) => global = d);
            var hit = new AbilityContext { Source = Player(scene), DeltaHealth = -2 };

            enemy.ApplyAbilityContext(hit);
            Assert.Equal(-2f, own);
            // A heal of 10 is clamped at the maximum of 3, and both events report the real change
            // of +2. A later −5 from 3 reports −3 and leaves 0.
            enemy.ApplyAbilityContext(new AbilityContext { Source = Player(scene), DeltaHealth = 10 });
            Assert.Equal(3f, enemy.Health);
            Assert.Equal(2f, global);
            Assert.Contains(Animator.StringToHash("HitReact"), enemy.SpriteColorSync.SelfAnimator.triggers);

            enemy.SetCanBeHitStatus(false);
            // While the enemy cannot be hit, the same hit leaves health unchanged.
            enemy.ApplyAbilityContext(hit);
            Assert.Equal(3f, enemy.Health);
            enemy.SetCanBeHitStatus(true);

            enemy.ApplyAbilityContext(new AbilityContext { Source = Player(scene), DeltaHealth = -5 });
            Assert.Equal(0f, enemy.Health);
            Assert.Equal(-3f, own);
        }

        [Fact]
        public void DeathIsRaisedOnceAndTheObjectGoesASecondLater()
        {
            var scene = Started();
            var enemy = scene.Enemy.GetComponent<Entity>();
            var defeated = 0;
            Game.Triggers.EntityDefeated.AddListener((e, c) => defeated++);
            var lethal = new AbilityContext { DeltaHealth = -5 };

            enemy.ApplyAbilityContext(lethal);
            enemy.Health = 1;
            enemy.CanGetHit = true;
            // Restoring health and hittability and hitting again does not raise a second defeat
            // event. Removal waits about a second: the enemy is still there at 0.9 seconds and
            // gone by 1.1.
            enemy.ApplyAbilityContext(lethal);
            Assert.Equal(1, defeated);
            Assert.Contains("Defeated Ghoul", Log);
            Assert.False(enemy.CanMove);

            EngineLoop.Run(0.9f);
            Assert.True(enemy);
            EngineLoop.Run(0.2f);
            Assert.False(enemy);
        }
    }
}
