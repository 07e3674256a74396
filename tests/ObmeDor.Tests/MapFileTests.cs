/*
 * Checks map loading at two levels. A room is written to one stream as layer blocks in mixed
 * order, and RoomMap.FromStream must read each layer whole and sort it into object, tile or
 * collision layers, keeping object layers in file order with their names and sizes. A level file
 * is loaded twice with LevelMap.Load, and its events must still be found afterwards.
 */
using System.IO;
using ObmeDor.Engine;
using Xunit;

namespace ObmeDor.Tests
{
    public class MapFileTests
    {
        [Fact]
        public void ARoomSavedLayerByLayerReadsBackWithEachLayerWhole()
        {
            MemoryStream buffer = new MemoryStream();
            StreamWriter writer = new StreamWriter(buffer);
            ObjectLayer doors = new ObjectLayer(2, 2);
            // Names with "=" check that a name comes back whole.
            doors.name = "Doors=north";
            doors.SetCellIndex(1, 0, 1);
            doors.Save(writer);
            TileLayer floor = new TileLayer(2, 2);
            floor.name = "Floor=1";
            // Saved between the two object layers, so reading the second must get past the tile
            // and collision blocks.
            floor.Save(writer, new string[0]);
            CollisionLayer walls = new CollisionLayer(2, 2);
            walls.SetCellIndex(0, 1, 1);
            walls.Save(writer);
            ObjectLayer items = new ObjectLayer(3, 1);
            items.name = "Items";
            items.Save(writer);
            writer.Flush();
            // Rewinds so FromStream reads from the first byte written.
            buffer.Position = 0;

            RoomMap room = RoomMap.FromStream(null, buffer);

            Assert.Equal(2, room.objectLayers.Count);
            Assert.Equal("Doors=north", room.objectLayers[0].name);
            Assert.Equal(1, room.objectLayers[0].GetCellIndex(1, 0));
            Assert.Equal(2, room.objectLayers[0].Width);
            Assert.Equal("Items", room.objectLayers[1].name);
            Assert.Equal(3, room.objectLayers[1].Width);
            Assert.Equal("Floor=1", Assert.Single(room.tileLayers).name);
            Assert.Equal(1, room.collisionLayer.GetCellIndex(0, 1));
        }

        [Fact]
        public void ALevelMapLoadsAgainWithItsEvents()
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, new[] { "[GameEvents]", "StartRoom = DisplayMessage:a=b", "[GameEventsEnd]" });
            LevelMap levelMap = new LevelMap();
            levelMap.Load(file);
            levelMap.Load(file);
            File.Delete(file);

            string eventData;
            Assert.True(levelMap.GetEventString("StartRoom", out eventData));
            Assert.Equal("DisplayMessage:a=b", eventData);
        }
    }
}
