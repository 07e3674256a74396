/*
 * Divides the map into square cells, each holding a linked list of game objects, and uses them to
 * stop moving objects before they overlap anything. Objects are linked into the cell under their
 * position, so SetTileSize and SetMapSize must run before any linking. ProcessObjectMovement trims
 * an object's move vector against objects in nearby cells, applies it, and relinks the object if
 * its cell changed. If an overlap still remains, it rolls the move back and records the details.
 * Setting bReproCollision makes the distance and overlap tests read the snapshot in reproRects
 * instead of the grid, so a recorded collision can be replayed.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;




namespace ObmeDor.Engine
{
    public class TileMapCollisionManager
    {

	Point mapSize;
	/// <summary>
	/// Pixels per cell, used to turn pixel coordinates into cell indices.
	/// </summary>
	int tileSize;

	/// <summary>
	/// The map in cell units, used to clip every search area so the cell loops stay inside tileMap.
	/// </summary>
	Rectangle mapBounds;

	TileMapCollisionCell[,] tileMap;

	/// <summary>
	/// Written by ProcessObjectMovement when a move ends in an overlap: sourceRect holds the
	/// mover's rect after the rollback, and collisionRect holds its rect at the overlapping
	/// position.
	/// </summary>
	public bool bCollision;
	public bool bStopOnCollision;

	public string collisionSource;
	public string collisionTarget;
	public Rectangle sourceRect;
	public Rectangle targetRect;
	public Rectangle collisionRect;
	public Vector2 collisionVector;
	public Vector2 originalVector;

	/// <summary>
	/// While true, GetMaxDistMovement and CollisionErrorTest test against reproRects and never read
	/// tileMap.
	/// </summary>
	public bool bReproCollision;
	public GameObject reproMovingObject;
	public GameObject reproTargetObject;
	public Rectangle[] reproRects;
	public int sourceReproIndex;

	public TileMapCollisionManager()
	{
		mapSize = Point.Zero;
		mapBounds = Rectangle.Empty;
	}


	public void SetTileSize(int size)
	{
		tileSize = size;
	}

	public void SetMapSize(int x, int y)
	{
		SetMapSize(new Point(x, y));
	}

	public void SetMapSize(Point size)
	{
		mapSize = size;
		// Reallocating drops every existing link, so objects must be relinked after a size change.
		tileMap = new TileMapCollisionCell[mapSize.X, mapSize.Y];
		for (int y = 0; y < mapSize.Y; y++)
		{
			for (int x = 0; x < mapSize.X; x++)
			{
				tileMap[x, y] = new TileMapCollisionCell();
			}
		}
		mapBounds = new Rectangle(0, 0, mapSize.X, mapSize.Y);
	}


	public Point GetMapSize()
	{
		return mapSize;
	}

	public TileMapCollisionCell GetCell(int x, int y)
	{
		return tileMap[x, y];
	}


	public void Reset()
	{
		// Does nothing before SetMapSize has created the grid.
		if (tileMap != null)
		{
			for (int y = 0; y < mapSize.Y; y++)
			{
				for (int x = 0; x < mapSize.X; x++)
				{
					tileMap[x, y].Reset();
				}
			}
		}
	}


	public void AddObjectToTile(int x, int y, GameObject collisionObject2D)
	{
		tileMap[x, y].AddLink(collisionObject2D);
	}


	public void AddLink(GameObject collisionObject2D)
	{
		// An object lives in the cell under its truncated position: with tileSize 32, position
		// (70, 40) is cell (2, 1). Positions beyond the grid throw from the array access.
		int mapX = (int)(collisionObject2D.position.X / tileSize);
		int mapY = (int)(collisionObject2D.position.Y / tileSize);

		tileMap[mapX, mapY].AddLink(collisionObject2D);
	}

	public void RemoveLink(GameObject collisionObject2D)
	{
		// The position must still be the one the object was linked with, or the wrong cell is
		// searched; ProcessObjectMovement relinks on every cell change to keep this true.
		int mapX = (int)(collisionObject2D.position.X / tileSize);
		int mapY = (int)(collisionObject2D.position.Y / tileSize);

		tileMap[mapX, mapY].RemoveLink(collisionObject2D);
	}

	public GameObject CreateCollisionObjectAtTileCoordinates(byte type, int x, int y)
	{
		GameObject newObject = new GameObject("bounding_" + x + "_" + y , type);
		newObject.bStatic = true;
		// Pixel size comes from TileEngine here rather than from tileSize, so the two must agree for
		// solid tiles to line up with cells.
		newObject.rect = new Rectangle(x * TileEngine.TileWidth, y * TileEngine.TileHeight, TileEngine.TileWidth, TileEngine.TileHeight);
		newObject.position = new Vector2(newObject.rect.X, newObject.rect.Y);

		return newObject;
	}

	public GameObject CreateNamedCollisionObjectAtTileCoordinates(byte type, string name, int x, int y)
	{
		GameObject newObject = new GameObject(name + x + "_" + y, type);
		newObject.bStatic = true;
		newObject.rect = new Rectangle(x * TileEngine.TileWidth, y * TileEngine.TileHeight, TileEngine.TileWidth, TileEngine.TileHeight);
		newObject.position = new Vector2(newObject.rect.X, newObject.rect.Y);

		return newObject;
	}

	/// <summary>
	/// Creates one static object per solid cell, each tagged with the given type and collision mask
	/// and linked by its position, so the layer's cells map one to one onto grid cells when the
	/// tile sizes agree.
	/// </summary>
	public void AddCollisionLayerData(CollisionLayer collisionLayer, byte type, byte collisionMask)
	{

		GameObject newObject;

		int layerWidth = collisionLayer.Width;
		int layerHeight = collisionLayer.Height;
		for (int y = 0; y < layerHeight; y++)
		{
			for (int x = 0; x < layerWidth; x++)
			{
				int index = collisionLayer.GetCellIndex(x, y);
				if (index == 1) // a solid cell
				{
					newObject = CreateCollisionObjectAtTileCoordinates(type, x, y);
					newObject.collisionMask = collisionMask;
					AddLink(newObject);
				}
			}
		}
	}

	public Rectangle GetCollisionTestRectangle(GameObject movingObject)
	{
		Rectangle objectRect = new Rectangle(0, 0, 1, 1);
		Rectangle moveRect = new Rectangle(0, 0, 1, 1);

		GameObject obj = movingObject;

		// Only the rect's top-left corner and that corner after the move are converted to cells.
		// With tileSize 32, a rect at (100, 40) moving by (30, 0) gives cells (3, 1) and (4, 1).
		objectRect.X = obj.rect.X / tileSize;
		objectRect.Y = obj.rect.Y / tileSize;

		moveRect.X = (int)(obj.rect.X + obj.moveVector.X) / tileSize;
		moveRect.Y = (int)(obj.rect.Y + obj.moveVector.Y) / tileSize;

		Rectangle testRect = RectangleExtensions.GetMergedRect(objectRect, moveRect);
		// Objects are linked by their top-left corner only, so widening by one cell on each side
		// brings in objects anchored in neighbouring cells that may still reach into the path.
		testRect.Inflate(1, 1);
		Rectangle clippedRect =	RectangleExtensions.GetClippedRect(testRect, mapBounds);

		return clippedRect;
	}

	public Rectangle GetCollisionTestRectangle(Rectangle inputRectangle)
	{
		Rectangle collisionTestRect = Rectangle.Empty;

		collisionTestRect.X = inputRectangle.X / tileSize;
		collisionTestRect.Y = inputRectangle.Y / tileSize;
		// Width and height truncate to whole cells, so a 48-pixel-wide rect at tileSize 32 covers
		// one cell before the one-cell inflation.
		collisionTestRect.Width = inputRectangle.Width / tileSize;
		collisionTestRect.Height = inputRectangle.Height / tileSize;

		collisionTestRect.Inflate(1, 1);
		Rectangle clippedRect = RectangleExtensions.GetClippedRect(collisionTestRect, mapBounds);

		return clippedRect;
	}

	public Rectangle GetCollisionTestRectangle(Rectangle inputRectangle, int inflateTiles)
	{
		Rectangle collisionTestRect = Rectangle.Empty;

		collisionTestRect.X = inputRectangle.X / tileSize;
		collisionTestRect.Y = inputRectangle.Y / tileSize;
		collisionTestRect.Width = inputRectangle.Width / tileSize;
		collisionTestRect.Height = inputRectangle.Height / tileSize;

		// Same conversion as the overload above, with the caller choosing how many cells to widen
		// by.
		collisionTestRect.Inflate(inflateTiles, inflateTiles);
		Rectangle clippedRect = RectangleExtensions.GetClippedRect(collisionTestRect, mapBounds);

		return clippedRect;
	}

	public Vector2 FixUpVector2(Vector2 input)
	{
		Vector2 output = input;
		const float BUFFER_DISTANCE = 0.1f;

		//Bit of a hack here but because the test dist vector distance is truncated to ints, some circlecast vectors end
		//up being a number of pixels short so I'm adding a small amount to each test dist vector which is then rounded
		//down by the integer typecast.  This makes the collision feel like collision, but is a pain to debug since you
		//have to remember what's going on under the hood.

		if (output.X > 0)
		{
			output.X += BUFFER_DISTANCE;
		}
		else if (output.X < 0)
		{
			output.X -= BUFFER_DISTANCE;
		}
		if (output.Y > 0)
		{
			output.Y += BUFFER_DISTANCE;
		}
		else if (output.Y < 0)
		{
			output.Y -= BUFFER_DISTANCE;
		}

		// Worked through, 2.95 becomes 3.05 and truncates to 3, -2.95 becomes -3, 2.85 still ends
		// at 2, and zero is left at zero.
		output.X = (int)output.X;
		output.Y = (int)output.Y;

		return output;
	}

	public void ReproCollision(Rectangle sourceRect, Rectangle targetRect, Vector2 moveVector)
	{
		reproMovingObject = new GameObject("repro_moving", 0);
		reproMovingObject.rect = sourceRect;
		reproMovingObject.moveVector = moveVector;
		reproMovingObject.position = new Vector2((float)sourceRect.X, (float)sourceRect.Y);

		reproTargetObject = new GameObject("repro_target", 0);
		reproTargetObject.rect = targetRect;

		// reproRects must already hold a snapshot, as FillReproRects makes, because repro mode
		// reads its length before any check. The replay then runs the normal movement code against
		// those rects.
		bReproCollision = true;

		ProcessObjectMovement(reproMovingObject);
	}

	public void FillReproRects(Rectangle collisionTestRect)
	{
		// Makes two passes over the same cells, one to count linked objects and one to copy their
		// rects, so the array fits exactly. The mover is counted too, since it is linked in the
		// area. When nothing is found, the previous snapshot is kept.
		int index = 0;

		int mapStartX = collisionTestRect.X;
		int mapEndX = collisionTestRect.Right;
		int mapStartY = collisionTestRect.Y;
		int mapEndY = collisionTestRect.Bottom;

		GameObject collisionObject = null;

		for (int y = mapStartY; y < mapEndY; y++)
		{
			for (int x = mapStartX; x < mapEndX; x++)
			{
				collisionObject = tileMap[x, y].head;
				while (collisionObject != null)
				{
					index++;
					collisionObject = collisionObject.next;
				}
			}
		}

		if (index > 0)
		{
			reproRects = new Rectangle[index];
			index = 0;
			for (int y = mapStartY; y < mapEndY; y++)
			{
				for (int x = mapStartX; x < mapEndX; x++)
				{
					collisionObject = tileMap[x, y].head;
					while (collisionObject != null)
					{
						reproRects[index] = collisionObject.rect;
						index++;
						collisionObject = collisionObject.next;
					}
				}
			}
		}
	}

	public void ProcessObjectMovement(GameObject movingObject)
	{

		// A zero move returns at once, leaving moveVector, lastMoveVector and the cell link
		// untouched.
		if (movingObject.moveVector == Vector2.Zero)
		{
			return;
		}

		Rectangle collisionTestRect = GetCollisionTestRectangle(movingObject);

		// Any value strictly between 0 and 1 makes the loop below run at least once.
		float maxDistMovement = 0.5f;

		Vector2 originalMoveVector = movingObject.moveVector;
		// Moves are handled in whole pixels: (3.7, -1.2) becomes (3, -1).
		originalMoveVector.X = (int)originalMoveVector.X;
		originalMoveVector.Y = (int)originalMoveVector.Y;
		Vector2 testMoveVector = originalMoveVector;
		Vector2 lastTestMotionVector = testMoveVector;

		// Each pass asks GetMaxDistMovement what fraction of testMoveVector is free, where 1 means
		// no obstacle and 0 means blocked, and scales the vector by it. The loop repeats only
		// while the fraction is strictly between 0 and 1, so the vector shrinks until it is either
		// free or blocked.
		while ((maxDistMovement > 0) && (maxDistMovement < 1))
		{

			maxDistMovement = 1;

			maxDistMovement = GetMaxDistMovement(movingObject, collisionTestRect, testMoveVector, maxDistMovement);

			if (maxDistMovement == 1)
			{
				// If scaling rounded to zero an axis that was nonzero before, the move is treated
				// as blocked so the sliding step below runs.
				if (testMoveVector.X == 0 && lastTestMotionVector.X != 0)
				{
					maxDistMovement = 0;
				}
				if (testMoveVector.Y == 0 && lastTestMotionVector.Y != 0)
				{
					maxDistMovement = 0;
				}
			}


			if (maxDistMovement == 0)
			{
				Vector2 originalTestMotion = lastTestMotionVector;

				// When blocked, it tries moving along one axis alone, the dominant axis first and
				// then the other, starting from the last tried vector. Moving (4, 2) into a wall
				// on the right tries (4, 0), gets 0, then tries (0, 2).
				if (Math.Abs(testMoveVector.X) > Math.Abs(testMoveVector.Y))
				{
					testMoveVector.X = originalTestMotion.X;
					testMoveVector.Y = 0;
					maxDistMovement = 1;
					maxDistMovement = GetMaxDistMovement(movingObject, collisionTestRect, testMoveVector, maxDistMovement);

					if (maxDistMovement == 0)
					{
						testMoveVector.Y = originalTestMotion.Y;
						testMoveVector.X = 0;
						maxDistMovement = 1;
						maxDistMovement = GetMaxDistMovement(movingObject, collisionTestRect, testMoveVector, maxDistMovement);
					}
				}

				else
				{
					testMoveVector.X = 0;
					testMoveVector.Y = originalTestMotion.Y;
					maxDistMovement = 1;
					maxDistMovement = GetMaxDistMovement(movingObject, collisionTestRect, testMoveVector, maxDistMovement);

					if (maxDistMovement == 0)
					{
						testMoveVector.X = originalTestMotion.X;
						testMoveVector.Y = 0;
						maxDistMovement = 1;
						maxDistMovement = GetMaxDistMovement(movingObject, collisionTestRect, testMoveVector, maxDistMovement);

					}
				}
				lastTestMotionVector = FixUpVector2(testMoveVector * maxDistMovement);
			}
			// A final fraction of 0 turns the vector into zero, so a fully blocked object stays
			// where it is.
			testMoveVector = FixUpVector2(testMoveVector * maxDistMovement);
		}

		Vector2 realMoveVector = testMoveVector;
		Vector2 newPosition = movingObject.position;
		newPosition += realMoveVector;

		Vector2 lastPosition = movingObject.position;
		Point lastMapPoint = new Point((int)movingObject.position.X / tileSize, (int)movingObject.position.Y / tileSize);

		if (newPosition != movingObject.position)
		{
			movingObject.debugLastPosition = movingObject.position;
		}
		movingObject.SetPosition(newPosition);

		Point newMapPoint = new Point((int)movingObject.position.X / tileSize, (int)movingObject.position.Y / tileSize);

		// After the move, any overlap left in the search area is treated as an error. The level's
		// CollisionCrash is called, the details are recorded, the target is flagged, the object
		// goes back to lastPosition, and the nearby rects are snapshotted for replay.
		GameObject targetObject = CollisionErrorTest(movingObject, collisionTestRect);
		if (targetObject != null)
		{

			GameObject.gameplay.level.CollisionCrash();

			bCollision = true;
			bStopOnCollision = true;
			collisionSource = movingObject.name;
			collisionTarget = targetObject.name;
			targetRect = targetObject.rect;
			collisionRect = movingObject.rect;
			collisionVector = realMoveVector;
			targetObject.bCollisionDetected = true;
			movingObject.SetPosition(lastPosition);
			sourceRect = movingObject.rect;

			FillReproRects(collisionTestRect);
		}
		else if (newMapPoint != lastMapPoint)
		{
			// The cell link only changes when the move succeeded; after a rollback, the position
			// and link are back where they started.
			TileMapCollisionCell oldCell = tileMap[lastMapPoint.X, lastMapPoint.Y];
			TileMapCollisionCell newCell = tileMap[newMapPoint.X, newMapPoint.Y];

			oldCell.RemoveLink(movingObject);
			newCell.AddLink(movingObject);
		}

		movingObject.debugSavedMoveVector = movingObject.moveVector;

		// moveVector is consumed on every call, so callers must set it again each frame.
		// lastMoveVector keeps the applied move, even on the error path where the position was
		// rolled back.
		movingObject.moveVector = Vector2.Zero;

		if (realMoveVector != Vector2.Zero)
		{
			movingObject.debugActualMoveVector = realMoveVector;
		}

		movingObject.lastMoveVector = realMoveVector;

	}


	/// <summary>
	/// Folds GetCollisionDistOverlap over every object linked in the search cells except the mover,
	/// and each call can only lower the fraction. It stops once the fraction reaches 0, checked
	/// after each object in the cell lists. In repro mode it uses the snapshot rects instead,
	/// skipping any equal to the mover's rect, with no early stop.
	/// </summary>
	float GetMaxDistMovement(GameObject movingObject, Rectangle collisionTestRect, Vector2 moveVector, float maxDist)
	{
		if (bReproCollision)
		{
			int arrayLength = reproRects.GetLength(0);
			for (int i = 0; i < arrayLength; i++)
			{
				Rectangle targetRectangle = reproRects[i];
				if (targetRectangle == movingObject.rect)
				{
					continue;
				}
				maxDist = GetCollisionDistOverlap(movingObject.rect, targetRectangle, moveVector, maxDist);

			}
			return maxDist;
		}

		int mapStartX = collisionTestRect.X;
		int mapEndX = collisionTestRect.Right;
		int mapStartY = collisionTestRect.Y;
		int mapEndY = collisionTestRect.Bottom;

		GameObject targetObject = null;
		Rectangle originalRect = movingObject.rect;
		Rectangle targetRect = Rectangle.Empty;

		for (int y = mapStartY; y < mapEndY; y++)
		{
			for (int x = mapStartX; x < mapEndX; x++)
			{
				targetObject = tileMap[x, y].head;
				while (targetObject != null)
				{
					if (targetObject != movingObject)
					{
						targetRect = targetObject.rect;

						maxDist = GetCollisionDistOverlap(originalRect, targetRect, moveVector, maxDist);

					}	// if (target != me)
					targetObject = targetObject.next;
					if (maxDist == 0)
					{
						return maxDist;
					}

				} //while;
			}	//for x
		} // for y

		return maxDist;

	}


	/// <summary>
	/// Returns the first overlapping object found row by row through the cells, skipping the mover.
	/// In repro mode, any overlap with a snapshot rect other than the one at sourceReproIndex
	/// returns reproTargetObject.
	/// </summary>
	public GameObject CollisionErrorTest(GameObject movingObject, Rectangle collisionTestRect)
	{

		if (bReproCollision)
		{
			int arrayLength = reproRects.GetLength(0);
			for (int i = 0; i < arrayLength; i++)
			{
				Rectangle targetRectangle = reproRects[i];
				if (sourceReproIndex == i)
				{
					continue;
				}
				if (movingObject.rect.Intersects(targetRectangle))
				{
					return reproTargetObject;
				}
			}
			return null;
		}

		int mapStartX = collisionTestRect.X;
		int mapEndX = collisionTestRect.Right;
		int mapStartY = collisionTestRect.Y;
		int mapEndY = collisionTestRect.Bottom;

		GameObject targetObject = null;
		Rectangle originalRect = movingObject.rect;

		for (int y = mapStartY; y < mapEndY; y++)
		{
			for (int x = mapStartX; x < mapEndX; x++)
			{
				targetObject = tileMap[x, y].head;
				while (targetObject != null)
				{
					if (targetObject != movingObject)
					{
						if (originalRect.Intersects(targetObject.rect))
						{
							return targetObject;
						}

					}	// if (target != me)
					targetObject = targetObject.next;
				} //while;
			}	//for x
		} // for y

		return null;

	}


	/// <summary>
	/// Unlike the other tests, this scans every cell of the map and every linked object, movers
	/// included, so its cost grows with the map size.
	/// </summary>
	public bool IsCollidingWithMap(Rectangle testRect)
	{
		int mapStartX = 0;
		int mapEndX = mapSize.X;
		int mapStartY = 0;
		int mapEndY = mapSize.Y;


		GameObject targetObject = null;

		for (int y = mapStartY; y < mapEndY; y++)
		{
			for (int x = mapStartX; x < mapEndX; x++)
			{
				targetObject = tileMap[x, y].head;
				while (targetObject != null)
				{
					if (testRect.Intersects(targetObject.rect))
					{
						return true;
					}
					targetObject = targetObject.next;
				} //while;
			}	//for x
		} // for y

		return false;

	}

	private float GetCollisionDistOverlap(Rectangle originalRect, Rectangle rectStatic, Vector2 moveVector, float maxDist)
	{

		// An object that already overlaps is allowed no movement at all.
		if (originalRect.Intersects(rectStatic))
		{
			return 0;
		}

		Rectangle newRect = originalRect;
		// The test uses the move scaled by the current fraction, truncated to whole pixels.
		newRect.X += (int)(moveVector.X * maxDist);
		newRect.Y += (int)(moveVector.Y * maxDist);

		float checkDist = 0.0f;

		float originalDist = maxDist;

		if (newRect.Intersects(rectStatic))
		{

			Rectangle mergedRect = newRect;
			Vector2 intersectionSize = Vector2.Zero;

			// On each axis, the span is cut to run from the later of the two start edges to the
			// end edge of whichever rect starts first. When both start at the same coordinate, the
			// moved rect's size is kept.
			if (newRect.X < rectStatic.X)
			{
				mergedRect.Width = newRect.Width - (rectStatic.X - newRect.X);
				mergedRect.X = newRect.X + newRect.Width - mergedRect.Width;
			}
			else if (newRect.X > rectStatic.X)
			{
				mergedRect.Width = rectStatic.Width - (newRect.X - rectStatic.X);
				mergedRect.X = rectStatic.X + rectStatic.Width - mergedRect.Width;
			}

			if (newRect.Y < rectStatic.Y)
			{
				mergedRect.Height = newRect.Height - (rectStatic.Y - newRect.Y);
				mergedRect.Y = newRect.Y + newRect.Height - mergedRect.Height;
			}
			else if (newRect.Y > rectStatic.Y)
			{
				mergedRect.Height = rectStatic.Height - (newRect.Y - rectStatic.Y);
				mergedRect.Y = rectStatic.Y + rectStatic.Height - mergedRect.Height;
			}

			intersectionSize.X = mergedRect.Width;
			intersectionSize.Y = mergedRect.Height;
			mergedRect.Width = (int)intersectionSize.X;
			mergedRect.Height = (int)intersectionSize.Y;

			float timeX = 1.0f;
			float timeY = 1.0f;

			// timeX and timeY express a distance on each axis as a fraction of the move, with 1
			// for an axis that has no motion, and the smaller fraction is taken.
			if (moveVector.X != 0)
			{
				if (moveVector.X > 0)
				{
					if (newRect.X < rectStatic.X)
					{
						checkDist = mergedRect.Width;
					}
					else
					{
						checkDist = newRect.Width - mergedRect.Width + rectStatic.Width;
					}
				}
				else if (newRect.X > rectStatic.X)
				{
					checkDist = -mergedRect.Width;
				}
				else
				{
					checkDist = -(newRect.Width - mergedRect.Width + rectStatic.Width);
				}

				timeX = checkDist / moveVector.X;
			}

			if (moveVector.Y != 0)
			{
				if (moveVector.Y > 0)
				{
					if (newRect.Y < rectStatic.Y)
					{
						checkDist = mergedRect.Height;
					}
					else
					{
						checkDist = newRect.Height - mergedRect.Height + rectStatic.Height;
					}
				}
				else if (newRect.Y > rectStatic.Y)
				{
					checkDist = -mergedRect.Height;
				}
				else
				{
					checkDist = -(newRect.Height - mergedRect.Height + rectStatic.Height);
				}

				timeY = checkDist / moveVector.Y;
			}

			float minTime = 0.0f;

			if (timeX < timeY)
			{
				minTime = timeX;
			}
			else
			{
				minTime = timeY;
			}
			// For example, rect (0, 0, 10, 10) moving (8, 0) toward an obstacle at (15, 0, 10, 10)
			// lands at x 8 with 3 pixels of overlap. timeX is 3 / 8 = 0.375 and the result is
			// 0.625, a 5-pixel move that stops edge to edge, which Intersects does not count as
			// overlap.
			float distToCollision = 1.0f - minTime;

			if (distToCollision < originalDist)
			{
				maxDist = distToCollision;
			}

		}

		return maxDist;
	}

	private float GetCollisionDistClean(Rectangle originalRect, Rectangle rectStatic, Vector2 moveVector, float maxDist)
	{

		if (originalRect.Intersects(rectStatic))
		{
			return maxDist;
		}

		Rectangle newRect = originalRect;
		newRect.X += (int)moveVector.X;
		newRect.Y += (int)moveVector.Y;

		float checkDist = 0.0f;

		float originalDist = maxDist;

		if (newRect.Intersects(rectStatic))
		{

			//clean up the start overlap
			float timeX = maxDist;
			float timeY = maxDist;
			if (moveVector.X != 0)
			{
				if (moveVector.X > 0)
				{
					checkDist = newRect.Width - (rectStatic.X - newRect.X);
				}
				else
				{
					checkDist = -(newRect.Width - (rectStatic.X - newRect.X));
				}

				timeX = checkDist / moveVector.X;
				maxDist = CheckDist(timeX, maxDist);
			}

			if (moveVector.Y != 0)
			{
				if (moveVector.Y > 0)
				{
					checkDist = newRect.Height - (rectStatic.Y - newRect.Y);
				}
				else
				{
					checkDist = -(newRect.Height - (rectStatic.Y - newRect.Y));
				}

				timeY = checkDist / moveVector.Y;
				maxDist = CheckDist(timeY, maxDist);
			}


			maxDist = originalDist - maxDist;

		}

		return maxDist;
	}

	private float CheckDist(float dist, float maxDist)
	{
		if (dist >= 0)
		{
			return Math.Min(dist, maxDist);
		}

		return maxDist;
	}


    }



}
