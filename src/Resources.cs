/*
 * Names asset files by kind: fonts, a .tmx map, sprites with two background layers, and sound
 * effects. Entities refer to these constants, for example through FileName, instead of literal
 * strings. Renaming an asset file therefore means changing only the matching constant here. Each
 * value is a file name with its extension, since the constants store the full names.
 */
namespace LeMangeurDEnfants.Core
{
    public static class Resources
    {
        public static class Fonts
        {
            public const string Candara10 = "Candara10.png";
        }

        public static class Maps
        {
            public const string Map0 = "mgs0.tmx";
        }

        /// <summary>
        /// Follower, Gate, Pistol and Prisoner take their sheets from here, and Win reuses the Gate
        /// sheet.
        /// </summary>
        public static class Sprites
        {
            public const string BigBoss = "big_boss.png";
            public const string Blood = "blood.png";
            public const string ButtonPlate = "button_plate.png";
            public const string Codec1 = "codec1.png";
            public const string Codec2 = "codec2.png";
            public const string Enemy = "enemy.png";
            public const string ExclamationMark = "exclamation_mark.png";
            public const string Follower = "follower.png";
            public const string Gate = "gate.png";
            public const string Pistol = "pistol.png";
            public const string Prisoner = "prisoner.png";
            public const string Start = "start.png";
            public const string StartText = "start_text.png";

            public static class Background
            {
                public const string Layer1 = "background_layer1.png";
                public const string Layer2 = "background_layer2.png";
            }
        }

        public static class Sfx
        {
            public const string Codec = "codec.wav";
            public const string Fail = "fail.wav";
            public const string NewMsg = "newMsg.wav";
            public const string Open = "open.wav";
            public const string Pickup = "pickup.wav";
            public const string Shoot = "shoot.wav";
        }
    }
}
