using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace ObmeDor.Engine
{
    /// <summary>
    /// The base container stores nothing. HasSaveGameData reports false until a subclass overrides
    /// it.
    /// </summary>
    public class SaveGameContainer
    {
        // Key data
        public static GameEngine game;

        public virtual void CreateNewSaveGame()
        {
        }

        // Should create a save structure for the game and populate it
        // from the game and put that in saveGameData. This data
        // is then persisted to disk 
        public virtual void SaveGame(StorageDevice device)
        {

        }

        // Load data from device and use it to populate the saveGameData
        // for reads at runtime
        public virtual void LoadGame(StorageDevice device)
        {
        }

        // The SignIn Event
        public virtual void SignedInEvent(object sender, SignedInEventArgs e)
        {
         }

        public virtual bool HasSaveGameData()
        {
            return false;
        }
    }
}
