/*
 * Holds one particle's motion and colour, storing channels as 0–1 floats; the colour getter
 * returns them scaled by alpha.
 */
using Microsoft.Xna.Framework;

namespace SelvaLix {
		public struct Particle {
				public Vector2 velocity { get; set; }
				public Vector2 postion { get; set; }
				public float r, g, b, a;
				public Color colour {
						get { Color c = new Color( r, g, b, a ); return c * a; }
						set { r = value.R / 255f; g = value.G / 255f; b = value.B / 255f; a = value.A / 255f; }
				}
		}
}
