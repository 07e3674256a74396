/*
 * Holds store categories loaded from XML files, one per array slot, and hands weapon items to the
 * audio manager so their sounds get loaded. SetNumCategories must run before LoadCategory so the
 * array exists. LoadCategoryWeaponSounds then casts every item in a loaded category to a weapon
 * item and passes it on with its category and item indices.
 */
using System.IO;
using System.Xml.Serialization;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.CMA
{
	public class StoreItemManager
	{
		public StoreCategory[] category;

		public void SetNumCategories(int num)
		{
			this.category = new StoreCategory[num];
		}

		public void LoadCategory(int index, string filename)
		{
			FileStream fileStream = File.Open(filename, FileMode.Open, FileAccess.Read);
			XmlSerializer deserializer = new XmlSerializer(typeof(StoreCategory));
			category[index] = (StoreCategory)deserializer.Deserialize(fileStream);
			fileStream.Close();
		}

		public void LoadCategoryWeaponSounds(int catIndex)
		{
			int numItems = category[catIndex].items.GetLength(0);
			for (int i = 0; i < numItems; ++i)
			{
				StoreItemWeapon item = (StoreItemWeapon)category[catIndex].items[i];
				GameData.audioManager.LoadWeaponSounds(catIndex, i, item);
			}
		}
	}
}
