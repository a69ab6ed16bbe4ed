/*
 * Runs a started game scene frame by frame through EngineLoop, with input given by Press and Walk,
 * and checks what the player sees around death: the staged death and respawn, the death that ends
 * the game, area banners, enemy health bars, queued popups and whispers. Most tests begin from
 * Started() and read the scene's parts back through the object it returns. The shared
 * Game.Triggers events are listened to directly, to count what fires or to record its order.
 */
using System.Linq;
using CoreGame;
using Fallen.Abilities;
using Fallen.Entities;
using Fallen.Environment;
using Fallen.UI;
using UnityEngine;
using Xunit;

namespace Fallen.Tests
{
    public class DeathAndScreenTests : EngineTest
    {
        [Fact]
        public void ThePlayerDiesThenRespawnsWithTheNextColourAndTheSameWeapon()
        {
            var scene = Started();
            var first = (PlayerEntity)Player(scene);
            var weapon = first.EquippedItems[0];
            var onDeath = new GameObject("Grave").AddComponent<SpawnOnDeath>();
            onDeath.ObjectPrefab = new GameObject("Flowers", typeof(Marker));
            var door = new GameObject("Door").AddComponent<Animator>();
            door.enabled = false;
            // The Animator starts disabled, so both the Open clip and enabled being true at the
            // end must come from AnimateOnRespawn.
            door.gameObject.AddComponent<AnimateOnRespawn>().Animator = door;
            var stages = "";
            // Appending to one string records which death stages fired and in what order.
            Game.Triggers.PlayerDeathPreDrop.AddListener((p, c) => stages += "drop ");
            Game.Triggers.PlayerDeathFadeOut.AddListener((p, c) => stages += "fade ");
            var loot = new[] { new GameObject("Ring").transform, new GameObject("Coin").transform };
            // Loot hung under the attach point has to outlive the destruction of the first player,
            // which is checked after the respawn.
            foreach (var item in loot) item.SetParent(first.LootAttachPoint);
            Walk(1f, 0f, 1f);

            // Each enemy attack takes one point from the player's three, so three hits 0.6 s apart
            // kill the player and start the death coroutine. The direct Die call that follows then
            // runs into that coroutine and logs that it is already running.
            for (var i = 0; i < 3; i++)
            {
                scene.Enemy.OnAttack(null);
                EngineLoop.Run(0.6f);
            }
            first.Die(new AbilityContext());
            // After 0.1 s only the drop stage has run: the weapon is already off the player and
            // the death whisper has been sent, while the fade comes about a second later.
            EngineLoop.Run(0.1f);
            Assert.Contains("Death coroutine already running!", Log);
            Assert.Equal("drop ", stages);
            Assert.Null(weapon.transform.parent);
            Assert.True(scene.Whispers.FallenDie.Sent);
            EngineLoop.Run(1f);
            Assert.Equal("drop fade ", stages);
            Assert.True(scene.Hud.FaderObject.activeSelf);
            EngineLoop.Run(1f);

            // The respawned player is looked up again. The old reference now reads as false
            // because it was destroyed.
            var second = Player(scene);
            Assert.False(first);
            Assert.All(loot, item => Assert.True(item));
            // The same weapon object is the new player's only item, and the colour is index 1 of
            // the generator's PlayerColors.
            Assert.Same(weapon, second.EquippedItems.Single());
            Assert.Equal(scene.Generator.PlayerColors[1], second.SpriteColorSync.ColorHolder.HeldColor);
            // The Flowers template was woken when its constructor added Marker to an active
            // object, so a count of two means one more marker came from the death. The
            // SpawnOnDeath component itself is gone afterwards.
            Assert.Equal(2, Marker.Woken);
            Assert.False(onDeath);
            Assert.Equal("Defeat", scene.Popup.Header.text);
            Press("Fire1");
            EngineLoop.Run(1f);
            Press("Fire1");
            EngineLoop.Run(1f);
            Assert.Equal("Open", door.played);
            Assert.True(door.enabled);
            Assert.Equal(0f, scene.Hud.FaderGroup.alpha);
        }

        [Fact]
        public void DeathByMadnessTotalityEndsTheGame()
        {
            var scene = Started();
            // The enemy's own ability is renamed and set to take five health, so a single hit
            // kills the three-health player and the death counts as by Madness Totality.
            var madness = scene.Enemy.MoveSetContainer.GetComponent<ActiveAbility>();
            madness.DisplayName = "Madness Totality";
            madness.DeltaHealth = -5;
            var ended = 0;
            Game.Triggers.GameEnd.AddListener(() => ended++);
            Walk(1f, 0f, 1f);

            scene.Enemy.OnAttack(null);
            Assert.True(scene.Whispers.MadnessTotality.Sent);
            // Within three seconds the game has ended once and the generator is disabled. It has
            // still spawned only the first player, so no respawn followed. The end screen appears
            // only after 5.5 s more, behind a fully opaque fader.
            EngineLoop.Run(3f);
            Assert.Equal(1, ended);
            Assert.False(scene.Generator.enabled);
            Assert.Equal(1, scene.Generator.TimesSpawned);
            EngineLoop.Run(5.5f);
            Assert.True(scene.Hud.EndScreenGroup.gameObject.activeSelf);
            Assert.Equal(1f, scene.Hud.FaderGroup.alpha);
        }

        [Fact]
        public void EnteringAnAreaShowsItsBannerOncePerEntry()
        {
            var scene = Started();
            var player = Player(scene);
            var entered = 0;
            Game.Triggers.EnteredArea.AddListener(n => entered++);

            // Here x = -5 lies in the Great Hall and the origin lies outside it.
            player.transform.position = new Vector3(-5f, 0f, 0f);
            EngineLoop.Frame();
            Assert.Equal(1, entered);
            Assert.Equal("Great Hall", scene.Hud.AreaName.text);
            Assert.True(scene.Whispers.FallenGreatHall.Sent);
            EngineLoop.Run(1.5f);
            // The banner is halfway through its fade after 1.5 s; the last argument compares to
            // one decimal place.
            Assert.Equal(0.5f, scene.Hud.AreaNameGroup.alpha, 1);

            // Stepping out for one frame and back in while the banner is still up does not count
            // as a new entry.
            player.transform.position = Vector3.zero;
            EngineLoop.Frame();
            player.transform.position = new Vector3(-5f, 0f, 0f);
            EngineLoop.Run(2f);
            Assert.Equal(1, entered);
            player.transform.position = Vector3.zero;
            // Only after 4.5 s away, with the banner faded to alpha 0, does the next entry fire
            // EnteredArea again.
            EngineLoop.Run(4.5f);
            Assert.Equal(0f, scene.Hud.AreaNameGroup.alpha);
            player.transform.position = new Vector3(-5f, 0f, 0f);
            EngineLoop.Frame();
            Assert.Equal(2, entered);
        }

        [Fact]
        public void EachEnemyHasABarThatFollowsItUntilItFalls()
        {
            var scene = Started();
            var enemy = Enemy(scene);
            var bar = scene.Bars.EntityToHealthBars.Single().Value;
            Assert.Same(enemy, bar.TrackedEntity);
            var position = bar.GetComponent<RectTransform>().anchoredPosition;
            // The screen position is compared with precision 0, so both values are compared as
            // whole numbers.
            Assert.Equal(432f, position.x, 0);
            Assert.Equal(40f, position.y, 0);

            // From three health, one point of damage leaves the slider at 2. Five more kill the
            // enemy, and the bar is gone one frame later, since Destroy takes effect at the end of
            // the frame.
            enemy.ApplyAbilityContext(new AbilityContext { Source = Player(scene), DeltaHealth = -1 });
            Assert.Equal(2f, bar.HealthSlider.value);
            enemy.ApplyAbilityContext(new AbilityContext { Source = Player(scene), DeltaHealth = -5 });
            EngineLoop.Frame();
            Assert.False(bar);
            Assert.Empty(scene.Bars.EntityToHealthBars);
        }

        [Fact]
        public void TheBarDictionarySurvivesTheSerialisationCallbacks()
        {
            var scene = Load();
            var pair = scene.Bars.EntityToHealthBars.Single();

            // Clearing the field between the two callbacks shows that OnAfterDeserialize rebuilds
            // the dictionary from what OnBeforeSerialize stored, with the same bar under the same
            // key.
            scene.Bars.OnBeforeSerialize();
            scene.Bars.EntityToHealthBars = null;
            scene.Bars.OnAfterDeserialize();

            Assert.Same(pair.Value, scene.Bars.EntityToHealthBars[pair.Key]);
        }

        [Fact]
        public void NoticesShowOneAtATimePauseTheGameAndWaitBeforeDismissing()
        {
            var scene = Started();
            var potential = Player(scene).EquippedItems[0].Potentials[0];
            // Two notices are queued at once. The defeat notice comes first, since its body is
            // what shows.
            scene.Popup.OnPlayerDeath((PlayerEntity)Player(scene), new AbilityContext { Source = Enemy(scene) });
            potential.CompletePotential();
            Assert.Equal("You were defeated by a <b>Ghoul</b>.", scene.Popup.Body.text);

            EngineLoop.Frame();
            Assert.Equal(0f, Time.timeScale);
            Assert.True(scene.Input.PopupVisible);
            // This press comes just one frame after the popup appeared and does not dismiss it.
            // The press 0.6 s later does, and brings up the ability notice. Any of the three fire
            // buttons works.
            Press("Fire1");
            EngineLoop.Run(0.6f);
            Assert.Equal("Defeat", scene.Popup.Header.text);
            Press("Fire2");
            EngineLoop.Run(0.6f);
            Assert.Equal("Fallen Ability Unlocked", scene.Popup.Header.text);
            Assert.Equal("Ruin", scene.Popup.AbilityName.text);
            EngineLoop.Run(0.3f);
            Press("Fire3");
            EngineLoop.Run(0.6f);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(scene.Input.PopupVisible);
        }

        [Fact]
        public void WhispersPlayInTurnOnceEach()
        {
            var scene = Started();
            var whispers = scene.Whispers;
            Assert.Equal("FallenSpawn", whispers.Header.text);
            Assert.Same(whispers.FallenSpawn.Portrait, whispers.Portrait.overrideSprite);
            // The single recorded one-shot is the spawn whisper's clip, played when the game
            // starts.
            Assert.Equal(whispers.FallenSpawn.Clip, whispers.GetComponent<AudioSource>().oneShots.Single().Item1);

            Game.Triggers.EnteredArea.Invoke("Great Hall");
            Game.Triggers.PlayerRespawn.Invoke((PlayerEntity)Player(scene));
            // Each whisper holds for about two seconds: at 1.9 s the spawn whisper is still up,
            // and by 2.1 s the Great Hall one has replaced it.
            EngineLoop.Run(1.9f);
            Assert.Equal("FallenSpawn", whispers.Header.text);
            EngineLoop.Run(0.2f);
            Assert.Equal("FallenGreatHall", whispers.Body.text);
            // Nothing is left in the queue, so the respawn trigger added no second whisper.
            Assert.Empty(whispers.WhisperQueue);
        }

        [Fact]
        public void NatureCliffsPutsTheRegenBuffUnderTheNaturePlayer()
        {
            var scene = Started();
            var player = Player(scene);
            player.PickUpItem(scene.Nature);
            Assert.Equal(2, scene.Whispers.WhisperQueue.Count(w => w == scene.Whispers.FallenNature || w == scene.Whispers.NaturePickup));

            Game.Triggers.EnteredArea.Invoke("Nature Cliffs");
            EngineLoop.Run(0.6f);

            Assert.True(scene.Whispers.NatureCliffs.Sent);
            // A copy of the Regen object is found somewhere under the player, at any depth.
            Assert.Contains(player.GetComponentsInChildren<Transform>(), t => t.name == "Regen(Clone)");
        }
    }
}
