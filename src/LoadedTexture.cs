/*
 * Pairs a loaded texture with its path and a retain count, as a value type.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SelvaLix
{
    public struct LoadedTexture
    {
        public String path { get; set; }
        public Texture2D tex { get; set; }
        public int retainCount { get; set; }
    }
}
