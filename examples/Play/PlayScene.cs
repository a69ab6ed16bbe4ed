// The engine's part for the example: one scene laid out in code, as the engine would load it.
// Art is blank placeholders; whisper speakers and texts are the names of their fields.
using System;
using CoreGame;
using Fallen;
using Fallen.Abilities;
using Fallen.Entities;
using Fallen.Environment;
using Fallen.Potentials;
using Fallen.UI;
using Fallen.Visuals;
using Framework.Sound;
using RAIN.Core;
using RAIN.Perception.Sensors;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
    public class PlayScene
    {
        public GameObject Root;
        public Transform Prefabs;
        public HUD Hud;
        public Popup Popup;
        public Whispers Whispers;
        public AbilityButtons Buttons;
        public PotentialBars Potentials;
        public WeaponInfo WeaponInfo;
        public HealthBars Bars;
        public PlayerInput Input;
        public PlayerGenerator Generator;
        public EnemyController Enemy;
        public Item Nature;

        /// <summary>
        /// Everything is built under an inactive root; activating it loads the scene. Prefabs
        /// stay under an inactive holder.
        /// </summary>
        public static PlayScene Build()
        {
            var s = new PlayScene();
            s.Prefabs = new GameObject("Prefabs").transform;
            s.Prefabs.gameObject.SetActive(false);
            s.Root = new GameObject("Scene");
            s.Root.SetActive(false);
            var root = s.Root.transform;

            var game = Node("Game", root);
            game.AddComponent<Game>();
            game.AddComponent<TimeScaleBottlneck>();
            game.AddComponent<PlayerStepTracker>();
            game.AddComponent<PlayerAggroTracker>();

            var events = Node("EventSystem", root);
            events.AddComponent<EventSystem>();
            events.AddComponent<FallenInputModule>();

            var camera = Node("Main Camera", root);
            camera.tag = "MainCamera";
            camera.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
            camera.AddComponent<Camera>();
            camera.AddComponent<TrackActivePlayer>();

            var canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.transform.SetParent(root, false);
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920f, 1080f);
            var ui = canvas.transform;

            s.Hud = Node("HUD", ui).AddComponent<HUD>();
            s.Hud.PlayerHealthBar = Node("PlayerHealth", s.Hud.transform).AddComponent<HealthBar>();
            s.Hud.PlayerHealthBar.HealthSlider = s.Hud.PlayerHealthBar.gameObject.AddComponent<Slider>();
            s.Hud.AreaNameGroup = Group("AreaName", s.Hud.transform, 0f);
            s.Hud.AreaName = Add<Text>("Text", s.Hud.AreaNameGroup.transform);
            s.Hud.StartGroup = Group("StartScreen", s.Hud.transform, 1f);
            s.Hud.StartButtonObject = Node("StartButton", s.Hud.StartGroup.transform);
            s.Hud.FaderGroup = Group("Fader", s.Hud.transform, 0f);
            s.Hud.FaderObject = s.Hud.FaderGroup.gameObject;
            s.Hud.FaderObject.SetActive(false);
            s.Hud.EndScreenGroup = Group("EndScreen", s.Hud.transform, 0f);
            s.Hud.EndScreenGroup.gameObject.SetActive(false);

            s.Popup = Node("Popup", ui).AddComponent<Popup>();
            s.Popup.Group = s.Popup.gameObject.AddComponent<CanvasGroup>();
            s.Popup.Header = Add<Text>("Header", s.Popup.transform);
            s.Popup.AbilityName = Add<Text>("AbilityName", s.Popup.transform);
            s.Popup.Body = Add<Text>("Body", s.Popup.transform);
            s.Popup.Icon = Add<Image>("Icon", s.Popup.transform);

            s.Whispers = Node("Whispers", ui).AddComponent<Whispers>();
            s.Whispers.gameObject.AddComponent<AudioSource>();
            s.Whispers.EventListener = s.Whispers.gameObject.AddComponent<SoundEventListener>();
            s.Whispers.Group = Group("Panel", s.Whispers.transform, 0f);
            s.Whispers.Portrait = Add<Image>("Portrait", s.Whispers.Group.transform);
            s.Whispers.Header = Add<Text>("Speaker", s.Whispers.Group.transform);
            s.Whispers.Body = Add<Text>("Text", s.Whispers.Group.transform);
            foreach (var field in typeof(Whispers).GetFields())
            {
                if (field.FieldType != typeof(WhisperData)) continue;
                var clip = AudioClip.Create(field.Name, 88200, 1, 44100, false);
                field.SetValue(s.Whispers, new WhisperData { Speaker = field.Name, Text = field.Name, Clip = clip, Portrait = new Sprite() });
            }
            s.Whispers.NatureCliffsRegen = Node("Regen", s.Prefabs);

            s.Buttons = Node("AbilityButtons", ui).AddComponent<AbilityButtons>();
            s.Buttons.AttackBorder = Add<Image>("AttackBorder", s.Buttons.transform);
            s.Buttons.AttackImage = Add<Image>("AttackImage", s.Buttons.transform);
            s.Buttons.AttackText = Add<Text>("AttackText", s.Buttons.transform);
            s.Buttons.AltAttackBorder = Add<Image>("AltAttackBorder", s.Buttons.transform);
            s.Buttons.AltAttackImage = Add<Image>("AltAttackImage", s.Buttons.transform);
            s.Buttons.AltAttackText = Add<Text>("AltAttackText", s.Buttons.transform);

            var infos = Node("AbilityInfos", ui).AddComponent<AbilityInfos>();
            infos.SubBars = new AbilityInfo[3];
            for (var i = 0; i < infos.SubBars.Length; i++)
            {
                var info = infos.SubBars[i] = Node("AbilityInfo", infos.transform).AddComponent<AbilityInfo>();
                info.Tier = Add<Text>("Tier", info.transform);
                info.Icon = Add<Image>("Icon", info.transform);
                info.DisplayName = Add<Text>("Name", info.transform);
                info.DisplayDescription = Add<Text>("Description", info.transform);
            }

            s.Potentials = Node("PotentialBars", ui).AddComponent<PotentialBars>();
            s.Potentials.Group = s.Potentials.gameObject.AddComponent<CanvasGroup>();
            s.Potentials.Group.alpha = 0f;
            s.Potentials.Tier = Add<Text>("Tier", s.Potentials.transform);
            s.Potentials.SubBars = new PotentialBar[2];
            for (var i = 0; i < s.Potentials.SubBars.Length; i++)
            {
                var bar = s.Potentials.SubBars[i] = Node("PotentialBar", s.Potentials.transform).AddComponent<PotentialBar>();
                bar.ProgressFillImage = Add<Image>("Fill", bar.transform);
                bar.Description = Add<Text>("Description", bar.transform);
                bar.AbilityIcon = Add<Image>("AbilityIcon", bar.transform);
                bar.AbilityName = Add<Text>("AbilityName", bar.transform);
            }

            s.WeaponInfo = Node("WeaponInfo", ui).AddComponent<WeaponInfo>();
            s.WeaponInfo.ItemName = Add<Text>("Name", s.WeaponInfo.transform);
            s.WeaponInfo.Icon = Add<Image>("Icon", s.WeaponInfo.transform);

            s.Bars = Node("HealthBars", ui).AddComponent<HealthBars>();
            s.Bars.CanvasTransform = (RectTransform)ui;
            var barPrefab = new GameObject("EnemyHealth", typeof(RectTransform));
            barPrefab.transform.SetParent(s.Prefabs, false);
            barPrefab.AddComponent<HealthBar>().HealthSlider = barPrefab.AddComponent<Slider>();
            barPrefab.AddComponent<TrackWorldPosition>().Offset = new Vector2(0f, 40f);
            s.Bars.HealthBar = barPrefab;

            s.Input = Node("PlayerInput", root).AddComponent<PlayerInput>();

            s.Generator = Node("PlayerGenerator", root).AddComponent<PlayerGenerator>();
            s.Generator.InitialSpawnPoint = Node("SpawnPoint", root).transform;
            s.Generator.PlayerColors = new[] { new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.8f, 0.3f), new Color(0.3f, 0.4f, 0.9f) };
            var player = Body<PlayerEntity>("Fallen One", s.Prefabs, 0f, 0f, 3f);
            player.gameObject.tag = "Player";
            player.DeathObject = Node("Remains", s.Prefabs);
            player.DeathObject.AddComponent<Splatter>();
            player.DeathObject.AddComponent<VisualLifetime>();
            s.Generator.PlayerPrefab = player.gameObject;

            var fallen = Weapon("Fallen", s.Prefabs, 0f, 0f, "Strike");
            var potential = Node("Untouched", s.Prefabs).AddComponent<PlayerKillWithoutDamagePotential>();
            potential.Target = 1;
            potential.DisplayDescription = "Defeat a foe without taking damage";
            var adder = ScriptableObject.CreateInstance<AbilityAdder>();
            adder.AbilityToAdd = Move("Ruin", s.Prefabs, ActiveAbility.AbilityStyle.Secondary, 2);
            fallen.PotentialTiers = new[] { new PotentialTier { PossiblePotentials = new Potential[] { potential }, PossibleAbilityAdders = new[] { adder } } };
            s.Generator.InitialWeaponPrefab = fallen.gameObject;

            var enemy = Body<Entity>("Ghoul", root, 4f, 0f, 3f);
            s.Enemy = enemy.gameObject.AddComponent<EnemyController>();
            s.Enemy.EnemyData = ScriptableObject.CreateInstance<EnemyData>();
            s.Enemy.EnemyData.MaxHealth = 3;
            s.Enemy.MoveSetContainer = Move("Claw", enemy.transform, ActiveAbility.AbilityStyle.Primary, 1).gameObject;
            Node("AI", enemy.transform).AddComponent<AIRig>().AI.Senses.Sensors.Add(new VisualSensor { SensorName = "Visual Sensor" });

            s.Nature = Weapon("Nature", root, 0f, 4f, "Thorn");

            var hall = Node("Great Hall", root, -5f, 0f);
            hall.AddComponent<AreaLabel>().AreaName = "Great Hall";
            var bounds = hall.AddComponent<Collider>();
            bounds.isTrigger = true;
            bounds.radius = 1.5f;
            return s;
        }

        private static GameObject Node(string name, Transform parent, float x = 0f, float z = 0f)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, 0f, z);
            return go;
        }

        private static T Add<T>(string name, Transform parent) where T : Component
        {
            return Node(name, parent).AddComponent<T>();
        }

        private static CanvasGroup Group(string name, Transform parent, float alpha)
        {
            var group = Add<CanvasGroup>(name, parent);
            group.alpha = alpha;
            return group;
        }

        /// <summary>
        /// An entity with a character controller, a sprite child that faces and colours it, an
        /// attach point and a loot point.
        /// </summary>
        public static T Body<T>(string name, Transform parent, float x, float z, float health) where T : Entity
        {
            var go = Node(name, parent, x, z);
            go.layer = Layer.HitTarget;
            go.AddComponent<CharacterController>();
            var entity = go.AddComponent<T>();
            entity.DisplayName = name;
            entity.MaxHealth = health;
            entity.SpeedBase = 3f;
            var sprite = Node("Sprite", go.transform);
            var renderer = sprite.AddComponent<SpriteRenderer>();
            var sync = entity.SpriteDirectionSync = sprite.AddComponent<SpriteDirectionSync>();
            sync.Base = sprite.AddComponent<Animator>();
            sync.BaseSpriteRenderer = renderer;
            sync.DirectionalRotations = new[] { 0f, 0f, 90f, 180f, 270f };
            sync.WeaponAttachPoint = Node("Attach", go.transform).transform;
            sync.AttackCenter = Node("AttackCenter", go.transform).transform;
            entity.SpriteColorSync = sprite.AddComponent<SpriteColorSync>();
            entity.SpriteColorSync.TargetSpriteRenderer = renderer;
            entity.SpriteColorSync.ColorHolder = sprite.AddComponent<SpriteColorHolder>();
            entity.ItemAttachPoints = new[] { sync.WeaponAttachPoint };
            entity.LootAttachPoint = Node("Loot", go.transform).transform;
            return entity;
        }

        /// <summary>
        /// A weapon on the Item layer with a pickup visual and collider and one Primary ability.
        /// </summary>
        public static Item Weapon(string name, Transform parent, float x, float z, string strike)
        {
            var go = Node(name, parent, x, z);
            go.layer = Layer.Item;
            var item = go.AddComponent<Item>();
            item.DisplayName = name;
            item.Icon = new Sprite();
            item.PickupVisual = go.AddComponent<SpriteRenderer>();
            item.PickupCollider = go.AddComponent<Collider>();
            item.PickupCollider.isTrigger = true;
            item.InitialAbilities = new AbilityAdder[0];
            item.PotentialTiers = new PotentialTier[0];
            Move(strike, go.transform, ActiveAbility.AbilityStyle.Primary, 1);
            return item;
        }

        /// <summary>
        /// An ability that takes 1 health from all in its 1-unit hit box, with half a second of
        /// cooldown.
        /// </summary>
        public static ActiveAbility Move(string name, Transform parent, ActiveAbility.AbilityStyle style, int tier)
        {
            var go = Node(name, parent);
            go.layer = Layer.HitBox;
            var box = go.AddComponent<Collider>();
            box.isTrigger = true;
            box.radius = 1f;
            var ability = go.AddComponent<ActiveAbility>();
            ability.DisplayName = name;
            ability.DisplayDescription = name + " strikes all within reach.";
            ability.Icon = new Sprite();
            ability.Tier = tier;
            ability.Style = style;
            ability.Cooldown = 0.5f;
            ability.HitBox = go.AddComponent<HitBox>();
            return ability;
        }
    }
}
