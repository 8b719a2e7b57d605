/*
 * Serves as the base for objects that are loaded, updated and drawn each frame, holding the screen
 * manager and a position. The Position property and the pos field share the same storage.
 * UnloadContent calls EndAudio, so a subclass that stops its sounds there needs no UnloadContent
 * override.
 */
using Microsoft.Xna.Framework;

namespace SelvaLix
{
    public class UpdatableObject
    {
        public ScreenManager screenManager;
        public Vector2 pos;
        public float cycleTime;
        public bool isPersistant;
        public Vector2 Position { get { return pos; } set { pos = value; } }
        public float VX { get; set; }
        public float VY { get; set; }
        public int State { get; set; }

        public UpdatableObject(ScreenManager sman)
        {
            this.screenManager = sman;
        }

        public virtual void LoadContent() { }
        public virtual void Update(GameTime gameTime) {}
        public virtual void Draw(GameTime gameTime){}
        public virtual void EndAudio(){}

        public virtual void UnloadContent(){ EndAudio(); }

    }
}
