/*
 * Drives the built play scene with axis and button input to check movement, facing, weapon
 * swapping, pickup and looting. Most facts take a started scene from Started, walk or press for a
 * set time, and then read positions, UI text, console log lines and component state. The facing
 * fact builds its own small hierarchy instead, and runs one frame for each yaw.
 */
using System.Linq;
using CoreGame;
using Fallen.Abilities;
using Fallen.UI;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Fallen.Tests
{
    public class MoveAndItemTests : EngineTest
    {
        [Fact]
        public void AxisInputMovesAndTurnsThePlayer()
        {
            var scene = Started();
            // With two steps per threshold, one second of walking writes the threshold message
            // exactly once, as counted below.
            scene.Root.GetComponentInChildren<PlayerStepTracker>().StepsPerThreshold = 2;
            var player = Player(scene);

            Walk(1f, 0f, 1f);

            // One second of full right input is expected to move the player 3 units along x.
            Assert.Equal(3f, player.transform.position.x, 3);
            // Splitting on the message gives one more piece than there are matches, hence the
            // minus one.
            Assert.Equal(1, Log.Split("Step Threshold Boom").Length - 1);
            var sync = player.SpriteDirectionSync;
            Assert.Equal(Facing.Right, sync.CurrentDirection);
            // Facing right puts full weight on animator layer 2 and none on layer 1.
            Assert.Equal(1f, sync.Base.layerWeights[2]);
            Assert.Equal(0f, sync.Base.layerWeights[1]);
            Assert.True(sync.Base.bools[Animator.StringToHash("InMotion")]);
        }

        [Fact]
        public void NoMoveWhenRootedPopupUpOrGameDown()
        {
            var scene = Started();
            var player = Player(scene);
            scene.Root.GetComponentInChildren<TimeScaleBottlneck>().enabled = false;

            // Three half-second walks cover three blocked cases in turn: movement switched off,
            // the popup menu raised, and the Game component destroyed. The player must still be at
            // x 0 after all of them.
            player.SetMoveStatus(false);
            Walk(1f, 0f, 0.5f);
            player.SetMoveStatus(true);
            Game.Triggers.PopupMenu.Invoke(true);
            Walk(1f, 0f, 0.5f);
            Game.Triggers.PopupMenu.Invoke(false);
            Object.Destroy(scene.Root.GetComponentInChildren<Game>());
            // This frame lets the engine finish destroying the Game component before the last
            // walk.
            EngineLoop.Frame();
            Walk(1f, 0f, 0.5f);

            Assert.Equal(0f, player.transform.position.x);
        }

        [Fact]
        public void FacingKeepsToYawBandsAndFlipsTheWeaponSortingByHand()
        {
            var body = new GameObject("Body");
            var sprite = new GameObject("Sprite");
            sprite.transform.SetParent(body.transform);
            var sync = sprite.AddComponent<SpriteDirectionSync>();
            // These entries feed the yaw bands. The table below expects 90 and 130 to face right,
            // 180 down, 270 left, and both 330 and 20 up.
            sync.DirectionalRotations = new[] { 0f, 0f, 90f, 180f, 270f };
            var weapon = new GameObject("Weapon");
            weapon.AddComponent<SpriteRenderer>();
            sync.WeaponSortingOrder = weapon.AddComponent<FacingSortingOrder>();
            sync.WeaponSortingOrder.RightHanded = true;

            foreach (var (yaw, facing, order) in new[] { (90f, Facing.Right, -1), (130f, Facing.Right, -1), (180f, Facing.Down, 0), (270f, Facing.Left, 0), (330f, Facing.Up, -1), (20f, Facing.Up, -1) })
            {
                body.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
                // A frame runs after each rotation so the sync reads the new yaw. For a
                // right-handed weapon the expected order is -1 facing right or up and 0 facing
                // down or left.
                EngineLoop.Frame();
                Assert.Equal(facing, sync.CurrentDirection);
                Assert.Equal(order, sync.WeaponSortingOrder.Target.sortingOrder);
            }
        }

        [Fact]
        public void Fire2BesideAWeaponSwapsItForTheOneInHand()
        {
            var scene = Started();
            var spawner = new GameObject("Spawner").AddComponent<Spawner>();
            // The reward template has a Marker and wakes when it is made. The count of 2 below
            // therefore means one spawned copy woke too, and the spawner is then expected to be
            // destroyed.
            spawner.ToSpawn = new GameObject("Reward", typeof(Marker));
            var trigger = new GameObject("Trigger");
            trigger.transform.SetParent(spawner.transform);
            trigger.AddComponent<ItemEquippedSpawnTrigger>().ItemName = "Nature";
            var fallen = Player(scene).EquippedItems[0];

            // Walking up for 4/3 seconds brings the player next to the Nature weapon. The Fallen
            // weapon it drops is expected to land at z 4 and become pickable again.
            Walk(0f, 1f, 4f / 3f);
            Press("Fire2");

            Assert.Same(scene.Nature, Player(scene).EquippedItems.Single());
            Assert.False(scene.Nature.PickupCollider.enabled);
            Assert.Same(Player(scene).ItemAttachPoints[0], scene.Nature.transform.parent);
            Assert.False(fallen.Equipped);
            Assert.True(fallen.PickupCollider.enabled);
            Assert.Null(fallen.transform.parent);
            Assert.Equal(4f, fallen.transform.position.z, 3);
            Assert.Equal("Nature", scene.WeaponInfo.ItemName.text);
            Assert.Equal("Thorn", scene.Buttons.AttackText.text);
            // Nature has no alternate attack, so that label is empty and only the first ability
            // bar is shown.
            Assert.Equal(string.Empty, scene.Buttons.AltAttackText.text);
            var infos = scene.Root.GetComponentInChildren<AbilityInfos>().SubBars;
            Assert.Equal(new[] { true, false, false }, infos.Select(i => i.gameObject.activeSelf));
            Assert.Equal("Thorn", infos[0].DisplayName.text);
            Assert.Equal(0f, scene.Potentials.Group.alpha);
            Assert.Equal(2, Marker.Woken);
            Assert.False(spawner);
        }

        [Fact]
        public void PickUpTakesAnUnequippedItemAndNeedsToAttack()
        {
            var scene = Started();
            var player = Player(scene);
            var holder = new GameObject("Holder");
            holder.SetActive(false);
            // Both weapons are built under an inactive holder and then moved to the world root.
            // Held is marked equipped with no owner, so GrabPotentialItem skips it and returns
            // Free, even though both stand at the same spot.
            var equipped = PlayScene.Weapon("Held", holder.transform, 0f, -4f, "Jab");
            var free = PlayScene.Weapon("Free", holder.transform, 0f, -4f, "Jab");
            equipped.transform.SetParent(null, true);
            free.transform.SetParent(null, true);
            equipped.SetEquipped(null, true);
            equipped.PickupCollider.enabled = true;
            player.transform.position = new Vector3(0f, 0f, -3f);

            Assert.Same(free, player.GrabPotentialItem());
            // With attacking switched off, PickUpItem leaves the starting Fallen weapon in hand.
            // Once attacking is back on, the swap happens.
            player.SetAttackStatus(false);
            player.PickUpItem();
            Assert.Equal("Fallen", player.EquippedItems[0].DisplayName);
            player.SetAttackStatus(true);
            player.PickUpItem();
            Assert.Same(free, player.EquippedItems[0]);
        }

        [Fact]
        public void LootIsKeptUnderTheLootPointAndLeftInTheWorldOnDeath()
        {
            var scene = Started();
            var enemy = Enemy(scene);
            var bar = scene.Bars.EntityToHealthBars[enemy];
            // A new Image serves as the indicator so the icon set by looting can be read back.
            bar.LootIndicator = new GameObject("Loot").AddComponent<Image>();
            enemy.transform.position = new Vector3(0f, 0f, 3f);

            // Looting is expected to put the item under the loot point, deactivate it, unequip it
            // and show its icon on the enemy's health bar.
            enemy.LootItem();

            Assert.Same(scene.Nature, enemy.LootedItems.Single());
            Assert.Same(enemy.LootAttachPoint, scene.Nature.transform.parent);
            Assert.False(scene.Nature.gameObject.activeInHierarchy);
            Assert.False(scene.Nature.Equipped);
            Assert.Same(scene.Nature.Icon, bar.LootIndicator.overrideSprite);
            var coin = new GameObject("Coin").transform;
            coin.SetParent(enemy.LootAttachPoint);

            // A loss of 5 is lethal here. Just over a second later the enemy is destroyed, the
            // looted item is back at the world root and active, and the coin, a plain child of the
            // loot point, still exists.
            enemy.ApplyAbilityContext(new AbilityContext { DeltaHealth = -5 });
            EngineLoop.Run(1.1f);
            Assert.False(enemy);
            Assert.Null(scene.Nature.transform.parent);
            Assert.True(scene.Nature.gameObject.activeInHierarchy);
            Assert.True(coin);
        }
    }
}
