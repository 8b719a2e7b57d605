/*
 * Holds the game's option flags in one struct, which is shared through the static field
 * Settings.s.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SelvaLix
{
    /// <summary>
    /// Because this is a struct, a copy of it is independent, so changes must be made on Settings.s
    /// itself to be seen elsewhere.
    /// </summary>
    public struct SettingsStruct
    {

        public bool DRAWING_COLLISION_MAP;
        public int Llamas ;
        public bool stopsMusicOnError;
        public bool isMusicEnabled;
        public bool isFullscreenMode;
        public bool savingTemporalClonePositions;
        public bool FrontParallaxParticles;
        public bool isFramerateIndependant;
        public bool canFly;
        public bool VariableDashEnabled;
        public bool screenstretchMode;
        public float SCREENSTRETCH_ZOOM;
        public bool loggingInputs;

        public bool WeaponsTest;

        public bool DorteroControls;
        public bool depthOfField;

        public bool minimalist;
        public bool superMinimalist;

        public bool neverAskForLogin;

        public float volume;


        /// <summary>
        /// These defaults apply only when this constructor is called. default(SettingsStruct) would
        /// leave every flag false and both volume and zoom at zero.
        /// </summary>
        public SettingsStruct(bool isNew)
        {
            DRAWING_COLLISION_MAP = false;
            Llamas = 0;
            stopsMusicOnError = false;
            isMusicEnabled = false;
            isFullscreenMode = false;
            savingTemporalClonePositions = false;
            FrontParallaxParticles = true;
            isFramerateIndependant = true;
            canFly = false;

            //dash
            VariableDashEnabled = true;

            screenstretchMode = true;
            SCREENSTRETCH_ZOOM = 0.82f;

            loggingInputs = false;

            WeaponsTest = false;
            DorteroControls = false;
            depthOfField = false;

            minimalist = false;
            superMinimalist = false;

            neverAskForLogin = false;

            volume = 1.0f;
        }
    }

    public class Settings
    {
        /// <summary>
        /// Until something assigns it, this field holds the struct's zeroed default, not the
        /// constructor's values.
        /// </summary>
        public static SettingsStruct s;

        //Testing for desktop
        public static bool multiThreadedUpdates = false;

        /// <summary>
        /// These static flags are kept outside the struct, so they are not part of any copied
        /// SettingsStruct.
        /// </summary>
        public static bool soundDisabledFortesting = true;
    }

}
