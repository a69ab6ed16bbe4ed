// The engine's part for the example: loads the scene, reads typed input (the keyboard stand-in),
// runs frames and prints what the screen shows.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
    public static class Program
    {
        public static void Main()
        {
            var scene = PlayScene.Build();
            scene.Root.SetActive(true);
            EngineLoop.Frame();
            Show(scene);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                if (Run(scene, words)) Show(scene);
                else Console.WriteLine("Unknown command. Try: start | axis H V | press Fire1|Fire2|Fire3 | wait S | ai attack|aggro|calm");
            }
        }

        private static bool Run(PlayScene scene, string[] words)
        {
            float a = 0f, b = 0f;
            var one = words.Length == 2;
            switch (words[0])
            {
                case "start" when words.Length == 1:
                    if (scene.Hud.StartButtonObject.activeInHierarchy) scene.Hud.StartPress();
                    else Console.WriteLine("The start button is not shown.");
                    return true;
                case "axis" when words.Length == 3 && Number(words[1], out a) && Number(words[2], out b) && Math.Abs(a) <= 1f && Math.Abs(b) <= 1f:
                    UnityEngine.Input.SetAxis("Horizontal", a);
                    UnityEngine.Input.SetAxis("Vertical", b);
                    return true;
                case "press" when one && (words[1] == "Fire1" || words[1] == "Fire2" || words[1] == "Fire3"):
                    UnityEngine.Input.PressButton(words[1]);
                    EngineLoop.Frame();
                    return true;
                case "wait" when one && Number(words[1], out a) && a >= 0f:
                    EngineLoop.Run(a);
                    return true;
                case "ai" when one && (words[1] == "attack" || words[1] == "aggro" || words[1] == "calm"):
                    if (!scene.Enemy)
                    {
                        Console.WriteLine("The enemy is gone.");
                    }
                    else if (words[1] == "attack")
                    {
                        scene.Enemy.OnAttack(new BaseEventData(EventSystem.current));
                    }
                    else if (words[1] == "aggro")
                    {
                        CoreGame.Game.Triggers.AggroPlayer.Invoke(scene.Enemy.gameObject);
                    }
                    else
                    {
                        CoreGame.Game.Triggers.DeaggroPlayer.Invoke(scene.Enemy.gameObject);
                    }
                    return true;
            }
            return false;
        }

        private static bool Number(string word, out float value)
        {
            return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private static void Show(PlayScene scene)
        {
            var hud = scene.Hud;
            Console.WriteLine("  screen: start {0}, fader {1}, end {2}", Shown(hud.StartGroup), Shown(hud.FaderGroup), Shown(hud.EndScreenGroup));
            if (Visible(hud.AreaNameGroup)) Console.WriteLine("  area: {0}", hud.AreaName.text);
            var player = scene.Input.Player;
            if (player)
            {
                var slider = hud.PlayerHealthBar.HealthSlider;
                var color = player.SpriteColorSync.TargetSpriteRenderer.color;
                Console.WriteLine("  player: at ({0:F2}, {1:F2}), health {2}/{3}, colour ({4:F1}, {5:F1}, {6:F1})", player.transform.position.x, player.transform.position.z, slider.value, slider.maxValue, color.r, color.g, color.b);
            }
            if (scene.WeaponInfo.ItemName.text != string.Empty)
            {
                var buttons = scene.Buttons;
                Console.WriteLine("  weapon: {0}, tier {1}; Fire1 {2}; Fire3 {3}", scene.WeaponInfo.ItemName.text, scene.Potentials.Tier.text, Button(buttons.AttackText, buttons.AttackImage), Button(buttons.AltAttackText, buttons.AltAttackImage));
            }
            if (scene.Potentials.Group.alpha > 0f)
            {
                foreach (var bar in scene.Potentials.SubBars)
                {
                    if (bar.gameObject.activeSelf) Console.WriteLine("  potential: {0} ({1:F2}) -> {2}", bar.Description.text, bar.ProgressFillImage.fillAmount, bar.AbilityName.text);
                }
            }
            if (Visible(scene.Popup.Group)) Console.WriteLine("  popup: {0} | {1} | {2}", scene.Popup.Header.text, scene.Popup.AbilityName.text, scene.Popup.Body.text);
            if (Visible(scene.Whispers.Group)) Console.WriteLine("  whisper: {0}: {1}", scene.Whispers.Header.text, scene.Whispers.Body.text);
            foreach (var bar in scene.Bars.GetComponentsInChildren<Fallen.UI.HealthBar>())
            {
                Console.WriteLine("  enemy: {0}, health {1}/{2}", bar.TrackedEntity.DisplayName, bar.HealthSlider.value, bar.HealthSlider.maxValue);
            }
        }

        private static bool Visible(CanvasGroup group)
        {
            return group.gameObject.activeInHierarchy && group.alpha > 0f;
        }

        private static string Shown(CanvasGroup group)
        {
            return Visible(group) ? string.Format("shown ({0:F2})", group.alpha) : "hidden";
        }

        private static string Button(Text text, Image image)
        {
            return text.text == string.Empty ? "-" : string.Format("{0} ({1:F2})", text.text, image.fillAmount);
        }
    }
}
