/*
 * Builds a Level from an XML level file and draws a debug overlay for a running level. loadLevel
 * opens the file through TitleContainer and reads size and music from the level element. It then
 * walks the rest of the document and passes one shared XmlReader to the section readers for
 * background objects, collision shapes (triangles, then platforms, then rectangles) and
 * interactive objects. Every reader advances the same forward-only cursor, so each depends on
 * where the previous one stopped and on child elements appearing in the fixed order it searches
 * for. DebugDisplay is a separate static overlay that draws per-updatable timing bars, counts of
 * level contents and garbage-collector memory figures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SelvaLix
{
	public static class LevelLoader
	{
		/// <summary>
		/// Backing field for ScreenManager. loadLevel reads screenManager.Game.Services, so this
		/// must be assigned before any level is loaded; a null here throws a NullReferenceException
		/// that loadLevel does not catch.
		/// </summary>
		private static ScreenManager screenManager;
		public static ScreenManager ScreenManager
		{
			get { return screenManager; }
			internal set { screenManager = value; }
		}

		/// <summary>
		/// Depth step added per background object in file order, so objects sharing a z value still
		/// get distinct depths; three objects with z 0.5 become 0.5, 0.500001 and 0.500002.
		/// </summary>
		public static float DEPTH_SHIFTER = .000001f;

		public static bool MULTIPLAYER = false;

		private static void parseInteractiveObjectIntoLevel(string objectName, Vector2 objectPosition, Vector2 objectVelocity, int objectIndex, string objectData, Level level)
		{
			Console.WriteLine("Unable to Load Object: " + objectName);
		}

		/// <summary>
		/// Returns null only when the file is missing, because only FileNotFoundException is
		/// caught; parse errors and bad numbers propagate to the caller. A new ContentManager
		/// rooted at "Content" is created for each load and stored on the level, and background
		/// textures for this level are loaded through it.
		/// </summary>
		public static Level loadLevel(string levelPath)
		{
			try
			{
				string SongPath = "";
				Level level;

				ContentManager content = new ContentManager(screenManager.Game.Services, "Content");
				using System.Xml.XmlReader xmlRdr = System.Xml.XmlReader.Create(TitleContainer.OpenStream(levelPath), new System.Xml.XmlReaderSettings { CloseInput = true });
				
				// Skips the declaration, comments and whitespace until the reader sits on a node
				// named level; the file must contain such an element.
				while (xmlRdr.Name != "level")
				{
					xmlRdr.Read();
				}

				// The type attribute gates all the others: without it the level gets width 0,
				// height 0 and no song. With it, w and h are read as ints.
				if (xmlRdr.MoveToAttribute("type"))
				{
					string levelType = xmlRdr.ReadContentAsString();

					xmlRdr.MoveToAttribute("w");
					int tempWidth = xmlRdr.ReadContentAsInt();

					xmlRdr.MoveToAttribute("h");
					int tempHeight = xmlRdr.ReadContentAsInt();

					// Music is optional; an empty SongPath stands for no song.
					if (xmlRdr.MoveToAttribute("music"))
					{
						SongPath = xmlRdr.ReadContentAsString();
					}
					else SongPath = "";

					level = new Level();
					level.Width = tempWidth;
					level.Height = tempHeight;
				}
				else
				{
					level = new Level();
					level.Width = 0;
					level.Height = 0;
					SongPath = "";
				}
				// Set after both branches so path, content and song are filled in whichever way
				// the header was read.
				level.path = levelPath;
				level.Content = content;
				level.Song = SongPath;
				
				// Moves off the level element, where the reader still sits on one of its
				// attributes. The loop's own Read advances once more before the first test, so the
				// node directly after the level start tag is never tested; in an indented file
				// that node is whitespace.
				xmlRdr.Read();

				// Each pass tests the current node against the three section names. The section
				// readers move the cursor themselves, so the next Read continues from wherever
				// they stopped, and the loop ends at the end of the document.
				while (xmlRdr.Read())
				{
	
					// Background Objects
					string marker = "backgroundObjects";
					if (xmlRdr.NodeType == System.Xml.XmlNodeType.Element && xmlRdr.Name == marker)
					{
						readBackgroundObjects(xmlRdr,level,content);
					}
					
					// Other Collidables
					marker = "collisionObjects";
					if (xmlRdr.NodeType == System.Xml.XmlNodeType.Element && xmlRdr.Name == marker)
					{

						// Inside collisionObjects the sections are expected as triangles,
						// platforms, rectangles in that order. Each inner while skips non-element
						// nodes, and a section is read only when the next element has the expected
						// name; otherwise that element is tested against the following name.
						xmlRdr.Read(); // Get to the next element in here
						
						marker = "triangles";
						while (xmlRdr.NodeType != System.Xml.XmlNodeType.Element)
						{
							xmlRdr.Read();
						}

						if (xmlRdr.NodeType == System.Xml.XmlNodeType.Element && xmlRdr.Name == marker)
						{
							readTriangles(xmlRdr, level);
						}

						marker = "platforms";
						while (xmlRdr.NodeType != System.Xml.XmlNodeType.Element)
						{
							xmlRdr.Read();
						}

						if (xmlRdr.NodeType == System.Xml.XmlNodeType.Element && xmlRdr.Name == marker)
						{
							readPlatforms(xmlRdr, level);
						}

						marker = "rectangles";
						while (xmlRdr.NodeType != System.Xml.XmlNodeType.Element)
						{
							xmlRdr.Read();
						}

						if (xmlRdr.NodeType == System.Xml.XmlNodeType.Element && xmlRdr.Name == marker)
						{
							readRectangles(xmlRdr, level);
						}
						
					}

					// Interactive Objects
					marker = "interactiveObjects";
					if (xmlRdr.NodeType == System.Xml.XmlNodeType.Element && xmlRdr.Name == marker)
					{
						readInteractiveObjects(xmlRdr, level);
					}
				}
				
				xmlRdr.Close();
				System.GC.Collect();

				return level;

			}
			catch (FileNotFoundException e)
			{
				Console.WriteLine("Level Not Found\n" + e);
				return null;
			}
		}

		/// <summary>
		/// Advances to the first interactiveObject start tag or to the interactiveObjects end tag;
		/// an empty section returns at once. Each object's children are read by the helpers in the
		/// fixed order name, position, velocity, index, data. The helpers search forward by name,
		/// so the file must list the children in that order.
		/// </summary>
		private static void readInteractiveObjects(System.Xml.XmlReader xmlRdr, Level level)
		{
			string interactObjectMarker = "interactiveObject";
			string endObjectMarker = "interactiveObjects";

			while (!((xmlRdr.NodeType == System.Xml.XmlNodeType.Element && xmlRdr.Name == interactObjectMarker) || (xmlRdr.NodeType == System.Xml.XmlNodeType.EndElement && xmlRdr.Name == endObjectMarker)))
			{
				xmlRdr.Read();
			}

			if (xmlRdr.NodeType == System.Xml.XmlNodeType.EndElement && xmlRdr.Name == endObjectMarker)
			{
				return;
			}

			while (xmlRdr.NodeType == System.Xml.XmlNodeType.Element && xmlRdr.Name == interactObjectMarker)
			{
				string objectName = readStringFromXML(xmlRdr, "name");
				Vector2 objectPosition = readPositionFromXML(xmlRdr, "position");
				Vector2 objectVelocity = readPositionFromXML(xmlRdr, "velocity");
				int objectIndex = readIntFromXML(xmlRdr, "index");
				string objectData = readStringFromXML(xmlRdr, "data");

				parseInteractiveObjectIntoLevel(objectName, objectPosition, objectVelocity, objectIndex, objectData, level);

				// Stops on the first end tag or on a node named interactiveObject. The two reads
				// then step past that closing tag and the whitespace after it, so the loop test
				// sees the next sibling; anything that is not an interactiveObject start tag ends
				// the loop.
				while (xmlRdr.NodeType != System.Xml.XmlNodeType.EndElement && xmlRdr.Name != interactObjectMarker)
					xmlRdr.Read();
				xmlRdr.Read(); xmlRdr.Read();
			}
		}

		/// <summary>
		/// Works in two phases: it parses every backgroundObject into a new list, then loads each
		/// texture and adjusts positions. level.BackgroundObjects is always replaced by this new
		/// list, even when the section is empty. The collision readers, by contrast, append to the
		/// level's existing lists.
		/// </summary>
		public static void readBackgroundObjects(System.Xml.XmlReader xmlRdr, Level level, ContentManager content)
		{
			string marker = "backgroundObject";
			string endmarker = "backgroundObjects";

			while (!((xmlRdr.NodeType == System.Xml.XmlNodeType.Element && xmlRdr.Name == marker) || (xmlRdr.NodeType == System.Xml.XmlNodeType.EndElement && xmlRdr.Name == endmarker)))
			{
				xmlRdr.Read();
			}

			List<BackgroundObject> backgroundObjects = new List<BackgroundObject>();

			if (xmlRdr.NodeType == (System.Xml.XmlNodeType.EndElement) && xmlRdr.Name == endmarker)
			{
				level.BackgroundObjects = backgroundObjects;
				return;
			}

			// Counts the objects parsed so far; it feeds the per-object depth shift applied to z.
			int objectIndex = 0;

			while (xmlRdr.NodeType == System.Xml.XmlNodeType.Element && xmlRdr.Name == marker)
			{
				
				BackgroundObject tempBackObj = new BackgroundObject();
				
				// Position
				string elementMarker = "position";
				while (xmlRdr.NodeType != System.Xml.XmlNodeType.Element && xmlRdr.Name != elementMarker)
				{
					xmlRdr.Read();
				}
				xmlRdr.Read();xmlRdr.Read(); // xmlReader goes in 2 times for some reason
				if (xmlRdr.Name == elementMarker)
				{
					
					xmlRdr.MoveToAttribute("x");
					float xPos = xmlRdr.ReadContentAsFloat();
					
					xmlRdr.MoveToAttribute("y");
					float yPos = xmlRdr.ReadContentAsFloat();

					Vector2 position = new Vector2(xPos,yPos);
					
					tempBackObj.pos = position;
					
					// Returns from the y attribute to the position element so that Read steps past
					// it toward the next field.
					xmlRdr.MoveToElement();
					xmlRdr.Read();
				}
				
				// SpritePath
				elementMarker = "spritePath";
				// Fields are found by name in the fixed order spritePath, scaleX, scaleY,
				// velocityX, velocityY, rotation, alpha, col, z. Each search loop only ends when
				// the name is found, so every field is required and must appear in this order.
				while (xmlRdr.Name != elementMarker)
				{
					xmlRdr.Read();
				}
				if (xmlRdr.Name == elementMarker)
				{
					// ReadElementContentAsString reads the text and moves past the end tag; the
					// extra Read skips the whitespace before the next field.
					tempBackObj.SpritePath = xmlRdr.ReadElementContentAsString();
					xmlRdr.Read();
				}

				// XScale
				elementMarker = "scaleX";
				while (xmlRdr.Name != elementMarker)
				{
					xmlRdr.Read();
				}
				if (xmlRdr.Name == elementMarker)
				{
					tempBackObj.XScale = xmlRdr.ReadElementContentAsFloat();
					xmlRdr.Read();
				}

				// YScale
				elementMarker = "scaleY";
				while (xmlRdr.Name != elementMarker)
				{
					xmlRdr.Read();
				}
				if (xmlRdr.Name == elementMarker)
				{
					tempBackObj.YScale = xmlRdr.ReadElementContentAsFloat();
					xmlRdr.Read();
				}

				// Velocity X
				elementMarker = "velocityX";
				while (xmlRdr.Name != elementMarker)
				{
					xmlRdr.Read();
				}
				if (xmlRdr.Name == elementMarker)
				{
					tempBackObj.VX = xmlRdr.ReadElementContentAsFloat();
					xmlRdr.Read();
				}

				// Velocity Y
				elementMarker = "velocityY";
				while (xmlRdr.Name != elementMarker)
				{
					xmlRdr.Read();
				}
				if (xmlRdr.Name == elementMarker)
				{
					tempBackObj.VY = xmlRdr.ReadElementContentAsFloat();
					xmlRdr.Read();
				}

				// Rotation
				elementMarker = "rotation";
				while (xmlRdr.Name != elementMarker)
				{
					xmlRdr.Read();
				}
				if (xmlRdr.Name == elementMarker)
				{
					float rot = xmlRdr.ReadElementContentAsFloat();
					// The sign is flipped on load, so a rotation of 30 in the file is stored as
					// -30.
					tempBackObj.Rotation = -rot;
					xmlRdr.Read();
				}

				// Alpha
				elementMarker = "alpha";
				while (xmlRdr.Name != elementMarker)
				{
					xmlRdr.Read();
				}
				if (xmlRdr.Name == elementMarker)
				{
					float alpha = xmlRdr.ReadElementContentAsFloat();

					// Alpha is clamped to the range 0 to 1: 1.4 becomes 1 and -0.2 becomes 0.
					if (alpha > 1)
						alpha = 1;
					else if (alpha < 0)
						alpha = 0;

					tempBackObj.Alpha = alpha;
					xmlRdr.Read();
				}

				// Colour
				elementMarker = "col";
				// The colour comes from the r, g and b attributes of the col element; see
				// readColourFromXML.
				tempBackObj.Colour = readColourFromXML(xmlRdr,elementMarker);
				
				// Depth Z
				elementMarker = "z";
				while (xmlRdr.Name != elementMarker)
				{
					xmlRdr.Read();
				}
				if (xmlRdr.Name == elementMarker)
				{
					float z = xmlRdr.ReadElementContentAsFloat();
					// Level Loader readds the object index Z to prevent overlaps. If the variables are too small, nothing draws.
					z += objectIndex * LevelLoader.DEPTH_SHIFTER;
					// Example with z of 1 and objectIndex 2: the shift gives 1.000002, and the
					// clamp brings it back to 1. Objects at the limits of -1 and 1 therefore lose
					// their file-order separation.
					z = z > 1? 1 : z < -1? -1: z; // cap z, so things dont disappear when game runs for long periods of time.
					tempBackObj.Z = z;
					xmlRdr.Read();
				}

				// Add to list, and move cursor fowards so t can find next object
				tempBackObj.Z += LevelLoader.DEPTH_SHIFTER * ((tempBackObj.GetHashCode()) / int.MaxValue);
				backgroundObjects.Add(tempBackObj);
				marker = "backgroundObject";
				// Skips to the next end tag; the two reads then move past it and the following
				// whitespace, so the loop test sees the next backgroundObject or ends.
				while (xmlRdr.NodeType != System.Xml.XmlNodeType.EndElement && xmlRdr.Name != marker)
				{
					xmlRdr.Read();
				}
				
				xmlRdr.Read();xmlRdr.Read();
				objectIndex++;

			}

			// Process all objects

			for(int i=0; i< backgroundObjects.Count; i++){
				// Second phase. The sprite path loses its extension before TextureBank.load, so
				// "trees/oak.png" becomes "trees/oak". A path with no '.' makes LastIndexOfAny
				// return -1, and Remove(-1) throws; the catch below then drops the object. A null
				// SpritePath is dropped the same way.
				BackgroundObject obj = backgroundObjects[i];
				try
				{
					Texture2D tex = null;
					char[] sep = new char[1];
					sep[0] = '.';
					string path = obj.SpritePath.Remove(obj.SpritePath.LastIndexOfAny(sep));
					tex = TextureBank.load(path,content);

					if (tex != null)
					{
						obj.Texture = tex;
						// adjust the position to take account of scale
						float x = obj.pos.X;
						float y = obj.pos.Y;
						// Moves pos up and left by half the scaled texture size. Abs makes
						// negative scales shift the same way as positive ones: a 64x32 texture
						// with XScale 2 and YScale -1 moves x by -64 and y by -16.
						x -= obj.Texture.Width * Math.Abs(obj.XScale) * 0.5f;
						y -= obj.Texture.Height * Math.Abs(obj.YScale) * 0.5f;
						obj.pos = new Vector2(x, y);

						backgroundObjects[i] = obj;
					}
					else
					{
						System.Console.Out.WriteLine("Loaded A Texture but it was Null");
						backgroundObjects.Remove(obj);
						// After a removal the next object slides into slot i, so i is stepped back
						// to make sure that object is still processed.
						i--;
					}
				}
				catch (Exception e)
				{
					System.Console.Out.WriteLine("Error in Loading Texture:\n" + e);
					backgroundObjects.Remove(obj);
					i--;
				}
				
			}
			level.BackgroundObjects = backgroundObjects;
			
		}

		/// <summary>
		/// Appends rectangle elements to the level's existing Rectangles list, which must already
		/// be non-null. It stops without adding anything when the reader reaches the end tag of
		/// rectangles or platforms. Each rectangle needs a position with x and y attributes, then
		/// width, then height.
		/// </summary>
		private static void readRectangles(System.Xml.XmlReader xmlRdr, Level level)
		{
			string rectMarker = "rectangle";
			string endRectMarker = "rectangles";
			string platformsMarker = "platforms";

			xmlRdr.Read(); // move to next element in "Rectangles" as we have to check it isnt <\rectangles> which ends the method

			while (!((xmlRdr.NodeType == System.Xml.XmlNodeType.Element && xmlRdr.Name == rectMarker) || (xmlRdr.NodeType == System.Xml.XmlNodeType.EndElement && (xmlRdr.Name == endRectMarker || xmlRdr.Name == platformsMarker))))
			{
				xmlRdr.Read();
			}

			List<CollidableRectangle> rectangles = level.Rectangles;

			if (xmlRdr.NodeType == (System.Xml.XmlNodeType.EndElement) && (xmlRdr.Name == (endRectMarker) || xmlRdr.Name == "platforms"))
			{
				level.Rectangles = rectangles;
				return;
			}

			// The loop continues while the cursor lands on another rectangle start tag after the
			// two-read skip at the bottom.
			while (xmlRdr.NodeType == System.Xml.XmlNodeType.Element && xmlRdr.Name == rectMarker)
			{
				CollidableRectangle tempCollietRect = new CollidableRectangle();
				
				// Position
				string elementMarker = "position";
				// Stops at the first element or at a node named position. The two reads then step
				// from the rectangle start tag over the whitespace onto the position element.
				while (xmlRdr.NodeType != System.Xml.XmlNodeType.Element && xmlRdr.Name != elementMarker)
				{
					xmlRdr.Read();
				}
				xmlRdr.Read(); xmlRdr.Read();
				if (xmlRdr.Name == elementMarker)
				{
					
					xmlRdr.MoveToAttribute("x");
					float xPos = xmlRdr.ReadContentAsFloat();
					
					xmlRdr.MoveToAttribute("y");
					float yPos = xmlRdr.ReadContentAsFloat();

					Vector2 position = new Vector2(xPos, yPos);
					tempCollietRect.pos = position;
					
					// Returns from the y attribute to the position element so that Read moves on
					// toward width.
					xmlRdr.MoveToElement();
					xmlRdr.Read();
				}

				// Width
				elementMarker = "width";
				while (xmlRdr.Name != elementMarker)
				{
					xmlRdr.Read();
				}
				if (xmlRdr.Name == elementMarker)
				{
					tempCollietRect.Width = xmlRdr.ReadElementContentAsFloat();
					xmlRdr.Read();
				}

				// Height
				elementMarker = "height";
				while (xmlRdr.Name != elementMarker)
				{
					xmlRdr.Read();
				}
				if (xmlRdr.Name == elementMarker)
				{
					tempCollietRect.Height = xmlRdr.ReadElementContentAsFloat();
					xmlRdr.Read();
				}

				// Add to list, and move cursor fowards so t can find next rectangle
				rectangles.Add(tempCollietRect);
				rectMarker = "rectangle";
				while (xmlRdr.NodeType != System.Xml.XmlNodeType.EndElement && xmlRdr.Name != rectMarker)
				{
					xmlRdr.Read();
				}
				xmlRdr.Read(); xmlRdr.Read();

			}
			level.Rectangles = rectangles;

		}

		/// <summary>
		/// Same layout as readRectangles (position, width, height), but it reads platform elements
		/// and appends them to the level's JumpthroughRectangles list, which must already be
		/// non-null.
		/// </summary>
		private static void readPlatforms(System.Xml.XmlReader xmlRdr, Level level)
		{
			string rectMarker = "platform";
			string endRectMarker = "rectangles";
			string platformsMarker = "platforms";

			xmlRdr.Read(); // move to next element in "Rectangles" as we have to check it isnt <\rectangles> which ends the method

			while (!((xmlRdr.NodeType == System.Xml.XmlNodeType.Element && xmlRdr.Name == rectMarker) || (xmlRdr.NodeType == System.Xml.XmlNodeType.EndElement && (xmlRdr.Name == endRectMarker || xmlRdr.Name == platformsMarker))))
			{
				xmlRdr.Read();
			}

			// Uses the level's own list, so platforms are added after any already present.
			List<CollidableRectangle> jumpthroughs = level.JumpthroughRectangles;

			if (xmlRdr.NodeType == (System.Xml.XmlNodeType.EndElement) && (xmlRdr.Name == (endRectMarker) || xmlRdr.Name == "rectangles"))
			{
				level.JumpthroughRectangles = jumpthroughs;
				return;
			}

			while (xmlRdr.NodeType == System.Xml.XmlNodeType.Element && xmlRdr.Name == rectMarker)
			{
				CollidableRectangle tempCollietRect = new CollidableRectangle();
				
				// Position
				string elementMarker = "position";
				while (xmlRdr.NodeType != System.Xml.XmlNodeType.Element && xmlRdr.Name != elementMarker)
				{
					xmlRdr.Read();
				}
				xmlRdr.Read(); xmlRdr.Read();
				if (xmlRdr.Name == elementMarker)
				{
					
					xmlRdr.MoveToAttribute("x");
					float xPos = xmlRdr.ReadContentAsFloat();
					
					xmlRdr.MoveToAttribute("y");
					float yPos = xmlRdr.ReadContentAsFloat();

					Vector2 position = new Vector2(xPos, yPos);
					tempCollietRect.pos = position;
					
					xmlRdr.MoveToElement();
					xmlRdr.Read();
				}

				// Width
				elementMarker = "width";
				while (xmlRdr.Name != elementMarker)
				{
					xmlRdr.Read();
				}
				if (xmlRdr.Name == elementMarker)
				{
					tempCollietRect.Width = xmlRdr.ReadElementContentAsFloat();
					xmlRdr.Read();
				}

				// Height
				elementMarker = "height";
				while (xmlRdr.Name != elementMarker)
				{
					xmlRdr.Read();
				}
				if (xmlRdr.Name == elementMarker)
				{
					tempCollietRect.Height = xmlRdr.ReadElementContentAsFloat();
					xmlRdr.Read();
				}

				// Add to list, and move cursor fowards so t can find next rectangle
				jumpthroughs.Add(tempCollietRect);
				rectMarker = "platform";
				while (xmlRdr.NodeType != System.Xml.XmlNodeType.EndElement && xmlRdr.Name != rectMarker)
				{
					xmlRdr.Read();
				}
				xmlRdr.Read(); xmlRdr.Read();

			}
			level.JumpthroughRectangles = jumpthroughs;

		}

		/// <summary>
		/// Appends triangle elements to the level's existing Triangles list. Each triangle needs
		/// three position children, whose x and y attributes fill p1, p2 and p3 in document order.
		/// </summary>
		private static void readTriangles(System.Xml.XmlReader xmlRdr, Level level)
		{
			string triMarker = "triangle";
			string endTriMarker = "triangles";

			xmlRdr.Read(); // move to next element in "Triangles" as we have to check it isnt <\triangles> which ends the method

			while (!((xmlRdr.NodeType == System.Xml.XmlNodeType.Element && xmlRdr.Name == triMarker) || (xmlRdr.NodeType == System.Xml.XmlNodeType.EndElement && xmlRdr.Name == endTriMarker)))
			{
				xmlRdr.Read();
			}

			List<CollidableTriangle> triangles = level.Triangles;

			if (xmlRdr.NodeType == (System.Xml.XmlNodeType.EndElement) && xmlRdr.Name == (endTriMarker))
			{
				level.Triangles = triangles;
				return;
			}

			while (xmlRdr.NodeType == System.Xml.XmlNodeType.Element && xmlRdr.Name == triMarker)
			{
				// Logs each triangle found to the console.
				System.Console.Out.WriteLine("Found Triangle : ");
				CollidableTriangle tempCollietTri = new CollidableTriangle();
				
				// Positions
				xmlRdr.Read();
				// Tracks which corner comes next: the first position fills p1, the second p2, and
				// the third p3.
				int pitemp = 1;

				for (int i = 0; i < 3; i++)
				{
					string elementMarker = "position";
					// Searches by name only, so any node named position counts. Each triangle must
					// therefore contain at least three of them before the next triangle starts.
					while (xmlRdr.Name != elementMarker)
					{
						xmlRdr.Read();
					}

					xmlRdr.MoveToAttribute("x");
					float xPos = xmlRdr.ReadContentAsFloat();

					xmlRdr.MoveToAttribute("y");
					float yPos = xmlRdr.ReadContentAsFloat();
					
					if (pitemp == 1)
						tempCollietTri.p1 = new Vector2(xPos, yPos);
					else if (pitemp == 2)
						tempCollietTri.p2 = new Vector2(xPos, yPos);
					else
						tempCollietTri.p3 = new Vector2(xPos, yPos);
					pitemp++;

					// Returns from the y attribute to the position element so that Read moves on
					// toward the next corner.
					xmlRdr.MoveToElement();
					xmlRdr.Read();
				}
				// Add to list, and move cursor fowards so t can find next triangle
				triangles.Add(tempCollietTri);
				triMarker = "triangle";
				while (xmlRdr.NodeType != System.Xml.XmlNodeType.EndElement && xmlRdr.Name != triMarker)
				{
					xmlRdr.Read();
				}
				xmlRdr.Read(); xmlRdr.Read();

			}
			level.Triangles = triangles;

		}

		/// <summary>
		/// Reads a String from XML
		/// </summary>
		/// <param name="xmlRdr">XML Reader</param>
		/// <param name="checker">Name of XML Element That Reads a float</param>
		/// <returns>The String from the element, else NULL</returns>
		public static string readStringFromXML(System.Xml.XmlReader xmlRdr, string checker)
		{
			string val = null;
			// Scans forward to the first node named checker of any node type.
			// ReadElementContentAsString then reads its text and moves past the end tag, and the
			// extra Read skips the whitespace after it.
			while (xmlRdr.Name != checker)
			{
				xmlRdr.Read();
			}
			if (xmlRdr.Name == checker)
			{
				val = xmlRdr.ReadElementContentAsString();
				xmlRdr.Read();
			}
			return val;
		}

		/// <summary>
		/// Reads an int from XML
		/// </summary>
		/// <param name="xmlRdr">XML Reader</param>
		/// <param name="checker">Name of XML Element That Reads a float</param>
		/// <returns>The int from the element, else 0</returns>
		public static int readIntFromXML(System.Xml.XmlReader xmlRdr, string checker)
		{
			string val = null;
			while (xmlRdr.Name != checker)
			{
				xmlRdr.Read();
			}
			if (xmlRdr.Name == checker)
			{
				val = xmlRdr.ReadElementContentAsString();
				xmlRdr.Read();
			}
			// Convert.ToInt32 parses the text: "12" gives 12 and a null string gives 0.
			// Non-numeric text throws a FormatException, which is not caught here or in loadLevel.
			return Convert.ToInt32(val);
		}

		/// <summary>
		///  Reads a Vector2 from XML
		/// </summary>
		/// <param name="xmlRdr">XML Reader</param>
		/// <param name="checker">Name of XML Element That Reads a float</param>
		/// <returns>The Vector2 from the element, else Zero</returns>
		public static Vector2 readPositionFromXML(System.Xml.XmlReader xmlRdr, string checker)
		{
			// Stops as soon as the reader is on any element or on a node named checker. If the
			// reader already sits on an element it does not move. When that element has a
			// different name, Vector2.Zero is returned and the cursor stays where it is.
			while (xmlRdr.NodeType != System.Xml.XmlNodeType.Element && xmlRdr.Name != checker)
			{
				xmlRdr.Read();
			}
			if (xmlRdr.Name == checker)
			{
				xmlRdr.MoveToAttribute("x");
				float xPosition = xmlRdr.ReadContentAsFloat();
				xmlRdr.MoveToAttribute("y");
				float yPosition = xmlRdr.ReadContentAsFloat();

				Vector2 pos = new Vector2(xPosition, yPosition);

				// Returns from the y attribute to the element so that Read moves past it; callers
				// rely on this position for their next search.
				xmlRdr.MoveToElement();
				xmlRdr.Read();

				return pos;

			}
			return Vector2.Zero;
		}

		/// <summary>
		///  Reads a colour from XML
		/// </summary>
		/// <param name="xmlRdr">XML Reader</param>
		/// <param name="checker">Name of XML Element That Reads a colour</param>
		/// <returns>The colour from the element, else White</returns>
		public static Color readColourFromXML(System.Xml.XmlReader xmlRdr, string checker)
		{
			// Same stopping rule as readPositionFromXML. The XNA Color float constructor expects
			// each component in the range 0 to 1, so r, g and b attributes use that scale.
			while (xmlRdr.NodeType != System.Xml.XmlNodeType.Element && xmlRdr.Name != checker)
			{
				xmlRdr.Read();
			}
			if (xmlRdr.Name == checker)
			{
				xmlRdr.MoveToAttribute("r");
				float red = xmlRdr.ReadContentAsFloat();
				xmlRdr.MoveToAttribute("g");
				float green = xmlRdr.ReadContentAsFloat();
				xmlRdr.MoveToAttribute("b");
				float blue = xmlRdr.ReadContentAsFloat();

				Color colour = new Color(red, green, blue);

				xmlRdr.MoveToElement();
				xmlRdr.Read();

				// Depress for debugging
				if (red + green + blue > 0 && red + green + blue < 3)
				{
					// Logs only when the component sum lies strictly between 0 and 3. With
					// in-range values, that excludes (0,0,0) and (1,1,1), so (1,0.5,0) is logged
					// and (1,1,1) is not.
					System.Console.WriteLine("New Color: " + red + " " + green + " " + blue + " ");
				}

				return colour;

			}
			System.Console.WriteLine("Error Reading Position -- Returning (0,0)");
			// When the reader is on a different element, White is returned and the cursor is not
			// moved.
			return Color.White;
		}

		public static string loadLevelName(string levelPath)
		{
			string levelName = "";
			return levelName;
		}

	}

	/// <summary>
	/// Static overlay that draws a bar per updatable object showing its cycleTime against the
	/// level's updateCycleTime. It also draws right-aligned text with level counts, GC memory and
	/// the list of screens.
	/// </summary>
	static class DebugDisplay
	{

		private static Texture2D graphTex;
		private static SpriteFont graphFont;
		/// <summary>
		/// Set by LoadContent and used to list screens. It holds the screen manager passed at first
		/// load, which is the level's manager at that moment.
		/// </summary>
		public static ScreenManager screenManager;

		private static bool isLoaded = false;

		/// <summary>
		/// Loads in the specific Textures for the Debug Display
		/// </summary>
		/// <param name="content">Content Manager to load textures with</param>
		/// <param name="sman">Screen Manager whose screens are listed</param>
		public static void LoadContent(ContentManager content,ScreenManager sman)
		{
			graphTex = TextureBank.load("Other/GraphTexture",content);
			graphFont = content.Load<SpriteFont>("PopupFont");
			isLoaded = true;
			screenManager = sman;
		}

		/// <summary>
		/// GC.GetTotalMemory value at the previous sample; each sample's delta is measured against
		/// it.
		/// </summary>
		public static long bytesAllocatedLastCheck = 0;
		/// <summary>
		/// Running average that gives the newest positive delta half the weight.
		/// </summary>
		public static double averageMemoryPerframe = 0;
		/// <summary>
		/// Largest positive jump between two consecutive memory samples.
		/// </summary>
		public static long maxMemorySingleFrame = 0;
		
		public static void drawDebugData(Level level)
		{
			// Content is loaded on first draw, using the game's content manager, which outlives
			// the level, and the level's screen manager.
			if(!isLoaded) LoadContent(level.ScreenManager.Game.Content, level.ScreenManager);

			// Bars share one third of the viewport width, split evenly across the updatables.
			Viewport viewport = level.ScreenManager.GraphicsDevice.Viewport;

			// dodgy!!!
			float updateObjectGraphDrawWidth = ((float)viewport.Width / 3) / level.Updatables.Count;

			level.ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

			// Example: a viewport 1200 wide with 4 updatables gives bars 100 wide. Bar i starts at
			// x = i*100 + i + 1, so bar 2 starts at 203, with a 1-pixel gap between bars. With no
			// updatables the loop body never runs, so none of the text below is drawn.
			for (int i = 0; i < level.Updatables.Count; i++)
			{
				//Draw Graph Here ////////////////////////////////////
				int height = (int)((level.Updatables[i].cycleTime / level.updateCycleTime) * level.ScreenManager.GraphicsDevice.Viewport.Height);
				// Dark backing rectangle one pixel left of and above the bar and two pixels wider
				// and taller, drawn first so the blue bar sits on it as an outline.
				level.ScreenManager.SpriteBatch.Draw(graphTex, new Rectangle((int)(i * updateObjectGraphDrawWidth) + (i + 1)-1, level.ScreenManager.GraphicsDevice.Viewport.Height-height-1, (int)updateObjectGraphDrawWidth+2, height+2), new Color(0,0,0,180));
				level.ScreenManager.SpriteBatch.Draw(graphTex, new Rectangle((int)(i * updateObjectGraphDrawWidth) + (i + 1), level.ScreenManager.GraphicsDevice.Viewport.Height - height, (int)updateObjectGraphDrawWidth, height), new Color(20, 20, 170, 180));

				// Takes the part of ToString after the last '.', so "SelvaLix.Player" becomes
				// "Player".
				string str = level.Updatables[i].ToString().Substring(level.Updatables[i].ToString().LastIndexOf('.')+1);
				// Rotated a quarter turn so the text runs downward. Subtracting its measured width
				// from the y position makes it end 10 pixels above the bar's top, anchored just
				// right of the bar's right edge.
				level.ScreenManager.SpriteBatch.DrawString(graphFont, str, new Vector2((int)((i + 1) * updateObjectGraphDrawWidth) + (i + 1) + 2, level.ScreenManager.GraphicsDevice.Viewport.Height - (height + 10)-graphFont.MeasureString(str).X), Color.White, MathHelper.PiOver2,Vector2.Zero,1,SpriteEffects.None,1);
				
				//////////////////////////////////////////////////////
				string graphText = "UpdatableObjects: " + level.Updatables.Count;
				// Each stat line is right-aligned by subtracting its measured width from the
				// viewport width.
				level.ScreenManager.SpriteBatch.DrawString(graphFont, graphText, new Vector2(level.ScreenManager.GraphicsDevice.Viewport.Width - graphFont.MeasureString(graphText).X, 0), Color.White);

				graphText = "BackgroundObjects: " + level.BackgroundObjects.Count;
				level.ScreenManager.SpriteBatch.DrawString(graphFont, graphText, new Vector2(level.ScreenManager.GraphicsDevice.Viewport.Width - graphFont.MeasureString(graphText).X, 30), Color.White);

				graphText = "Rectangles: " + level.Rectangles.Count;
				level.ScreenManager.SpriteBatch.DrawString(graphFont, graphText, new Vector2(level.ScreenManager.GraphicsDevice.Viewport.Width - graphFont.MeasureString(graphText).X, 60), Color.White);

				graphText = "Jumpthroughs: " + level.JumpthroughRectangles.Count;
				level.ScreenManager.SpriteBatch.DrawString(graphFont, graphText, new Vector2(level.ScreenManager.GraphicsDevice.Viewport.Width - graphFont.MeasureString(graphText).X, 90), Color.White);

				// Integer division converts bytes to whole kilobytes.
				graphText = "Garbage Collector Memory: " + GC.GetTotalMemory(false) / 1024;
				level.ScreenManager.SpriteBatch.DrawString(graphFont, graphText, new Vector2(level.ScreenManager.GraphicsDevice.Viewport.Width - graphFont.MeasureString(graphText).X, 130), Color.White);

				graphText = "Average Memory Allocation per Frame : " + averageMemoryPerframe;
				level.ScreenManager.SpriteBatch.DrawString(graphFont, graphText, new Vector2(level.ScreenManager.GraphicsDevice.Viewport.Width - graphFont.MeasureString(graphText).X, 160), Color.White);

				graphText = "Textures Loaded Into Memory: " + TextureBank.textures.Count;
				level.ScreenManager.SpriteBatch.DrawString(graphFont, graphText, new Vector2(level.ScreenManager.GraphicsDevice.Viewport.Width - graphFont.MeasureString(graphText).X, 190), Color.White);

				long newBytesAmount = GC.GetTotalMemory(false);
				if (newBytesAmount - bytesAllocatedLastCheck > maxMemorySingleFrame)
				{
					maxMemorySingleFrame = newBytesAmount - bytesAllocatedLastCheck;
				}
				if (newBytesAmount - bytesAllocatedLastCheck > 0)
				{
					// Example: an average of 2000 and a new delta of 6000 give (6000 + 2000) / 2 =
					// 4000. Drops in memory, such as after a collection, are not averaged in, but
					// they still reset the baseline below.
					averageMemoryPerframe = ((newBytesAmount - bytesAllocatedLastCheck) + averageMemoryPerframe) / 2;
				}
				bytesAllocatedLastCheck = newBytesAmount;

				string gameScreens = "GameScreens: -- \n";
				foreach (GameScreen gs in screenManager.GetScreens())
					gameScreens += gs.ToString() + " \n ";
				// MeasureString on multi-line text returns the widest line, so the whole screen
				// list is right-aligned on its longest entry.
				level.ScreenManager.SpriteBatch.DrawString(graphFont,gameScreens, new Vector2(level.ScreenManager.GraphicsDevice.Viewport.Width - graphFont.MeasureString(gameScreens).X, 210), Color.White);

			}
			level.ScreenManager.SpriteBatch.End();

		}
	}
}
