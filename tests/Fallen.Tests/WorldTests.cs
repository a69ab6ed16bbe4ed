/*
 * Exercises chest, spawner, splatter, sprite colour and hit box components by building GameObjects
 * in code, stepping the shared EngineLoop one frame or a number of simulated seconds at a time,
 * and checking state between steps. Each test first arranges its objects, then moves colliders,
 * applies ability contexts or changes fields to drive trigger and timing behaviour. Marker.Woken
 * is read as a running count within a test, so each later assertion expects one more than the
 * previous one.
 */
using Fallen.Abilities;
using Fallen.Environment;
using Fallen.Visuals;
using UnityEngine;
using Xunit;

namespace Fallen.Tests
{
    public class WorldTests : EngineTest
    {
        [Fact]
        public void AChestOpensOnceAndSpawnsItsItemAfterItsDelay()
        {
            var chest = new GameObject("Chest").AddComponent<Chest>();
            chest.gameObject.AddComponent<Collider>().isTrigger = true;
            chest.Animator = chest.gameObject.AddComponent<Animator>();
            chest.Item = new GameObject("Loot", typeof(Marker));
            chest.SpawnPoint = chest.transform;
            chest.Delay = 1f;
            var visitor = new GameObject("Visitor", typeof(Collider));
            visitor.transform.position = new Vector3(5f, 0f, 0f);
            var player = new GameObject("Player", typeof(Collider)) { tag = "Player" };
            player.transform.position = new Vector3(5f, 0f, 0f);

            // The visitor carries no Player tag, so overlapping the chest at the origin must leave
            // Entered false.
            visitor.transform.position = Vector3.zero;
            EngineLoop.Frame();
            Assert.False(chest.Entered);
            player.transform.position = Vector3.zero;
            EngineLoop.Frame();
            // Leaving and re-entering checks that the chest opens once: the later assertion
            // expects exactly one Open trigger.
            player.transform.position = new Vector3(5f, 0f, 0f);
            EngineLoop.Frame();
            player.transform.position = Vector3.zero;
            // 0.9 s is under the 1 s Delay, so the item has not spawned yet and Woken is still 1.
            EngineLoop.Run(0.9f);
            Assert.Equal(new[] { Animator.StringToHash("Open") }, chest.Animator.triggers);
            Assert.Equal(1, Marker.Woken);
            // Another 0.2 s brings the total to 1.1 s, past the Delay, so the item spawns and the
            // chest is destroyed, which makes Unity's bool conversion false.
            EngineLoop.Run(0.2f);
            Assert.Equal(2, Marker.Woken);
            Assert.False(chest);
        }

        [Fact]
        public void ASpawnerFiresWhenAnEntityOfItsNameFalls()
        {
            var scene = Started();
            var spawner = new GameObject("Spawner").AddComponent<Spawner>();
            spawner.ToSpawn = new GameObject("Ghost", typeof(Marker));
            spawner.SpawnDelaySeconds = 0.5f;
            spawner.transform.position = new Vector3(1f, 0f, 2f);
            var trigger = new GameObject("Trigger");
            trigger.transform.SetParent(spawner.transform);
            // The trigger sits under the spawner and only reacts to entities matching EntityName.
            trigger.AddComponent<EntityDeathSpawnTrigger>().EntityName = "Ghoul";
            EngineLoop.Frame();

            // The negative DeltaHealth is what makes the enemy fall. After 0.4 s, which is under
            // the 0.5 s delay, Woken is still 1; after 0.6 s it is 2 and the spawner is gone.
            Enemy(scene).ApplyAbilityContext(new AbilityContext { DeltaHealth = -5 });
            EngineLoop.Run(0.4f);
            Assert.Equal(1, Marker.Woken);
            EngineLoop.Run(0.2f);
            Assert.Equal(2, Marker.Woken);
            Assert.False(spawner);
        }

        [Fact]
        public void SplatterFadesInWhilePausedAndVisualLifetimeEndsIt()
        {
            var splat = new GameObject("Splat").AddComponent<Splatter>();
            splat.gameObject.AddComponent<VisualLifetime>();
            // With timeScale at zero, the later alpha checks show that the fade still advances
            // under EngineLoop.Run.
            Time.timeScale = 0f;
            Assert.Equal(0f, splat.SelfSpriteRenderer.color.a);

            EngineLoop.Run(0.5f);
            // After 0.5 s the alpha is about half; after 1.1 s it has reached 1.
            Assert.Equal(0.5f, splat.SelfSpriteRenderer.color.a, 1);
            EngineLoop.Run(0.6f);
            Assert.Equal(1f, splat.SelfSpriteRenderer.color.a, 3);
            // The splatter still exists at 1.9 s and is gone at 2.1 s.
            EngineLoop.Run(0.8f);
            Assert.True(splat);
            EngineLoop.Run(0.2f);
            Assert.False(splat);
        }

        [Fact]
        public void SpriteColourTakesTheHeldColourOnlyOverAWhiteBase()
        {
            var sync = Asleep<SpriteColorSync>();
            sync.TargetSpriteRenderer = sync.gameObject.AddComponent<SpriteRenderer>();
            sync.ColorHolder = sync.gameObject.AddComponent<SpriteColorHolder>();
            sync.ColorHolder.HeldColor = new Color(1f, 0f, 0f);
            sync.SelfAnimator = sync.gameObject.AddComponent<Animator>();
            sync.BaseColor = new Color(1f, 1f, 1f, 0.5f);
            sync.transform.SetParent(null);

            EngineLoop.Frame();
            // A white base with alpha 0.5 takes the held red and keeps the base alpha.
            Assert.Equal(new Color(1f, 0f, 0f, 0.5f), sync.TargetSpriteRenderer.color);
            sync.BaseColor = new Color(0.5f, 1f, 1f);
            EngineLoop.Frame();
            // A non-white base is used unchanged, and a null holder leaves the white base.
            Assert.Equal(sync.BaseColor, sync.TargetSpriteRenderer.color);
            sync.BaseColor = Color.white;
            sync.ColorHolder = null;
            EngineLoop.Frame();
            Assert.Equal(Color.white, sync.TargetSpriteRenderer.color);
            sync.SetHitReact();
            sync.SetDie();
            // Both triggers are recorded in the order they were called.
            Assert.Equal(new[] { Animator.StringToHash("HitReact"), Animator.StringToHash("Die") }, sync.SelfAnimator.triggers);
        }

        [Fact]
        public void AHitBoxTracksWhatOverlapsIt()
        {
            var box = new GameObject("Box", typeof(Collider)).AddComponent<HitBox>();
            box.GetComponent<Collider>().isTrigger = true;
            var target = new GameObject("Target", typeof(Collider));

            // Both colliders start at the origin and overlap; moving the target 2 units away must
            // empty Collided.
            EngineLoop.Frame();
            Assert.Contains(target, box.Collided);
            target.transform.position = new Vector3(2f, 0f, 0f);
            EngineLoop.Frame();
            Assert.Empty(box.Collided);
        }
    }
}
