/*
 * Runs one burst of sprite particles around a point, drawing particle storage from a static pool
 * shared by all effects. staticSetup fills that pool. LoadContent must run before Draw to load the
 * texture, and createPartcles spawns a randomised batch at Position. Each Update moves the
 * particles and drifts and fades their colour channels. It returns a particle to the pool once it
 * is fully black and transparent, or once the effect's scale or lifetime has run out. Draw renders
 * the survivors with the shared SpriteBatch in one of several modes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SelvaLix {
		
		public class ParticleEffect {
				public DrawMode drawMode { get; set; }
				public SpawnType spawnType { get; set; }
				public Vector2 minVelocity { get; set; }
				public Vector2 maxVelocity { get; set; }
				public Vector2 maxPositionOffset { get; set; }
				public int minParticles { get; set; }
				public int maxParticles { get; set; }
				public float scale { get; set; }
				public float scaleChange { get; set; }
				public Vector4 colourDeviation { get; set; }
				public Vector4 colourDecay { get; set; }
				public Texture2D particleTexture { get; set; }
				/// <summary>
				/// Compared with timeLived, which Update advances by 0.01 per second.
				/// </summary>
				public float particleTTL { get; set; }
				public float timeLived { get; set; }
				public Vector2 Acceleration { get; set; }
				public float drawDepth { get; set; }
				public float rotationRate { get; set; }
				public Vector2 Position { get; set; }
				public Vector2 Velocity { get; set; }
				public Color Colour { get; set; }
				public String TexturePath { get; set; }
				public ContentManager content { get; set; }
				public ScreenManager screenManager { get; set; }
				/// <summary>
				/// Particles are structs, so each change is made on a copy and written back into
				/// this list.
				/// </summary>
				public List<Particle> particles = new List<Particle>();

				private float currentScale;
				private float currentRotation;
				/// <summary>
				/// One Color value reused for every particle drawn by any effect; LoadContent
				/// resets it.
				/// </summary>
				private static Color c;

				public static int INITIAL_PARTICLES_CAPACITY = 500;
				public static List<Particle> pool = new List<Particle>( INITIAL_PARTICLES_CAPACITY );
				public static int poolOverrunCounter = 0;

				#region Methods

                public ParticleEffect(ScreenManager sman, Vector2 pos, Vector2 vel, string texPath)
                {
                    Position = pos;
                    Velocity = vel;
                    TexturePath = texPath;
                    screenManager = sman;
                    particleTTL = 500;
                    Acceleration = new Vector2(0, 0);
                    scale = 1.0f;
                    scaleChange = 0;
                    drawMode = DrawMode.Normal;
                    timeLived = 0;
                    drawDepth = 0;
                    spawnType = SpawnType.Rotational;
                }

				
				public void LoadContent() {
						// Each effect builds its own ContentManager rooted at Content for loading
						// its texture.
						this.content = new ContentManager( screenManager.Game.Services, "Content" );
						this.particleTexture = TextureBank.load( TexturePath, content );
						c = new Color();
				}
				
				public void createPartcles() {
						this.currentScale = this.scale;
						Random r = new Random();
						// r.Next(n) returns 0 to n-1, so minParticles 10 and maxParticles 20 give
						// 10 to 19 particles; equal bounds give exactly minParticles, and
						// maxParticles below minParticles makes Next throw.
						int partCount = this.minParticles + r.Next( this.maxParticles - this.minParticles );
						for ( int i = 0; i < partCount; i++ ) {
								Particle p = getParticle();
								
								//calc random position
								p.postion = new Vector2( Position.X + Utils.rand( maxPositionOffset.X ), Position.Y + Utils.rand( maxPositionOffset.Y ) );
								
								//calc random velocity
								float angle;
								float rndAngle = (float)r.NextDouble();
								float rndMag = (float)r.NextDouble();
								if ( spawnType == SpawnType.Rotational ) {
										angle = (float)(r.NextDouble() * 2 * Math.PI);
										// Rotational spawning picks a random direction and scales
										// minVelocity per axis by one random factor, so velocities
										// fill an ellipse with radii minVelocity.X and
										// minVelocity.Y; maxVelocity is not read here.
										p.velocity = new Vector2( (float)(minVelocity.X * rndAngle * Math.Cos( angle )), (float)(minVelocity.Y * rndAngle * Math.Sin( angle )) );
								} else {
										// Otherwise each axis is uniform between the min and max
										// velocity, using separate random numbers for X and Y.
										p.velocity = new Vector2( (maxVelocity.X - minVelocity.X) * rndAngle + minVelocity.X, (maxVelocity.Y - minVelocity.Y) * rndMag + minVelocity.Y );
								}
								
								//set color
								Color startColour = this.Colour;
								// The start colour is Colour plus a random offset per channel; the
								// float Color constructor clamps each channel to 0–1 before the
								// setter converts them back to floats.
								p.colour = new Color( (startColour.R / 255f) + Utils.rand( this.colourDeviation.X ), (this.Colour.G / 255f) + Utils.rand( this.colourDeviation.Y ), (this.Colour.B / 255f) + Utils.rand( this.colourDeviation.Z ), (this.Colour.A / 255f) + Utils.rand( this.colourDeviation.W ) );
								
								//add particle to list
								particles.Add( p );
						}
				}
				
				public void Update(GameTime gameTime) {
						float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

						this.currentRotation += this.rotationRate * seconds;
						// Shared effect state advances once a frame, whatever the number of live particles.
						this.currentScale += this.scaleChange * seconds;
						// After 10 seconds timeLived is 0.1.
						this.timeLived += seconds / 100.0f;

						for ( int i = 0; i < particles.Count; i++ ) {
								Particle p = particles[i];
								p.velocity += Acceleration * seconds;
								p.postion += (p.velocity + this.Velocity) * seconds;
								// colourDeviation acts here as a per-second drift and colourDecay
								// below as a second one; both are clamped at 0 but not at 1.
								p.a += this.colourDeviation.W * seconds;
								#region Colour fun stuff
								if ( p.a < 0 ) {
										p.a = 0;
								}
								p.r += this.colourDeviation.X * seconds;
								if ( p.r < 0 ) {
										p.r = 0;
								}
								p.g += this.colourDeviation.Y * seconds;
								if ( p.g < 0 ) {
										p.g = 0;
								}
								p.b += this.colourDeviation.Z * seconds;
								if ( p.b < 0 ) {
										p.b = 0;
								}
								p.a += this.colourDecay.W * seconds;
								if ( p.a < 0 ) {
										p.a = 0;
								}
								p.r += this.colourDecay.X * seconds;
								if ( p.r < 0 ) {
										p.r = 0;
								}
								p.g += this.colourDecay.Y * seconds;
								if ( p.g < 0 ) {
										p.g = 0;
								}
								p.b += this.colourDecay.Z * seconds;
								if ( p.b < 0 ) {
										p.b = 0;
								}
								#endregion

								// Scale and lifetime belong to the whole effect, so when either
								// runs out every particle is released in the same frame.
								if ( (p.a == 0 && p.r == 0 && p.g == 0 && p.b == 0) || currentScale <= 0 || timeLived > particleTTL ) {
										// Released particles are pushed onto the shared pool for
										// later getParticle calls.
										returnParticle( particles[i] );
										particles.RemoveAt( i );
										// Step back so the particle shifted into slot i is not skipped.
										i--;
								} else {
										particles[i] = p;
								}
						}
				}
				
				public void Draw(GameTime gameTime) {
						//get orgin
						Vector2 origin = new Vector2( particleTexture.Width / 2, particleTexture.Height / 2 );

						for ( int i = 0; i < particles.Count; i++ ) {
								//set colour, capped at 255 as channels above 1 are not capped in Update
								c.R = (byte)MathHelper.Clamp( particles[i].r * 255.0f * particles[i].a, 0, 255 );
								c.G = (byte)MathHelper.Clamp( particles[i].g * 255.0f * particles[i].a, 0, 255 );
								c.B = (byte)MathHelper.Clamp( particles[i].b * 255.0f * particles[i].a, 0, 255 );
								c.A = (byte)MathHelper.Clamp( particles[i].a * 255.0f * particles[i].a, 0, 255 );
								#region Draw code
								//normal and enlarge-on-fadeout mode
								if ( (drawMode == DrawMode.Normal) || drawMode == DrawMode.EnlargeOnFadeoutAlpha ) {
										// This draw divides scale by alpha plus 0.01, so a
										// particle at a 0.09 is drawn ten times larger; in Normal
										// mode the plain draw below runs as well.
										screenManager.SpriteBatch.Draw( particleTexture, particles[i].postion, null, c, currentRotation, origin, currentScale / (particles[i].a + .01f), SpriteEffects.None, drawDepth );
								}
								//normal mode
								if ( drawMode == DrawMode.Normal ) {
										screenManager.SpriteBatch.Draw( particleTexture, particles[i].postion, null, c, currentRotation, origin, this.currentScale, SpriteEffects.None, this.drawDepth );
								}

								//RotationallyAligned mode
								if ( (this.drawMode == DrawMode.RotationallyAligned) ) {
										// The rotation turns the texture's local +Y axis onto the
										// velocity, so a particle moving straight down gets angle
										// 0.
										screenManager.SpriteBatch.Draw( this.particleTexture, particles[i].postion, null, c, (float)Math.Atan2( -particles[i].velocity.X, particles[i].velocity.Y ), origin, this.currentScale, SpriteEffects.None, this.drawDepth );
								}
								//Alpha mode
								if ( this.drawMode == DrawMode.Alpha ) {
										screenManager.SpriteBatch.Draw( particleTexture, particles[i].postion, null, c, currentRotation, origin, this.currentScale, SpriteEffects.None, this.drawDepth );
								} 
								#endregion
						}
				}
				
				public static void staticSetup() {
						for ( int i = 0; i < INITIAL_PARTICLES_CAPACITY; i++ ) {
								pool.Add( new Particle() );
						}
				}
				public static Particle getParticle() {
						// Taking from the end of the list means removal shifts no other elements.
						if ( pool.Count > 0 ) {
								Particle p = pool[pool.Count - 1];
								pool.RemoveAt( pool.Count - 1 );
								return p;
						} else {
								// An empty pool still yields a particle; the counter records how
								// often that happened.
								poolOverrunCounter++;
								return new Particle();
						}
				}

				public static void returnParticle(Particle p) {
						// The pool is never trimmed, so it also keeps every particle created
						// during an overrun.
						pool.Add( p );
				}
				#endregion
		}
}
