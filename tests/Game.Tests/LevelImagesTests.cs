/*
 * Drives the level editor through UI commands and checks what the saved and reloaded level holds.
 * It covers three cases: a placed image and prefab keep their edited values, Cancel undoes a layer
 * change, and a deleted image is left out of the save.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LevelImagesTests : LevelFilesTest
	{
		public LevelImagesTests() : base("Level Images")
		{
		}

		[Fact]
		public void AddedImagesAndPrefabsKeepTheirValuesAfterSaveAndReload()
		{
			Program.Execute("click Front Images/Palm");
			Program.Tap(new Vector2(2, 7));
			Program.Execute("type PosX 1.5");
			Program.Execute("type LayerOrder 7");
			Program.Execute("type ColorPicker FF0000");
			// An alpha of 128 is hex 80, so the saved colour string reads FF000080 and the live
			// colour's alpha is 128/255.
			Program.Execute("type Alpha 128");
			Program.Execute("click Confirm");
			Program.Execute("click Prefabs Tab");
			Program.Execute("click Flag");
			Program.Tap(new Vector2(3, 8));
			Program.Execute("click Prefab Row(Clone)/Edit");
			Program.Execute("type Rotation 45");
			Program.Execute("click Confirm");
			Program.Execute("click Save");
			Program.Execute("click Load");

			// After Load, each entry pairs the model (first) with its scene object (second), so
			// both the stored values and the placed object are checked.
			Model.MiscImage image = LevelImages.frontImages.Single().first;
			Assert.Equal(("Palm", 1.5f, 7f, 7, "FF000080"), (image.name, image.x, image.y, image.layerOrderIndex, image.color));
			Assert.Equal("Front Ground", SortingLayer.IDToName(image.sortingLayerID));
			Assert.Equal(new Color(1, 0, 0, 128 / 255f), LevelImages.frontImages.Single().second.color);
			Model.MiscPrefab prefab = LevelImages.prefabs.Single().first;
			Assert.Equal(("Flag", 3f, 8f, 45f), (prefab.name, prefab.x, prefab.y, prefab.rotation));
			Assert.Equal(new Vector3(3, 8), LevelImages.prefabs.Single().second.transform.position);
		}

		[Fact]
		public void CancelRestoresTheImagesSortingLayer()
		{
			Program.Execute("click Front Images/Palm");
			Program.Tap(new Vector2(2, 7));
			Program.Execute("type Layer Behind Player");
			// Cancel drops the typed layer, so the image keeps Front Ground, the layer asserted
			// after a confirmed edit.
			Program.Execute("click Cancel");
			Program.Execute("click Save");

			Model.MiscImage image = ApplicationManager.GetLevelEditor(1).frontImages.Single();
			Assert.Equal("Front Ground", SortingLayer.IDToName(image.sortingLayerID));
		}

		[Fact]
		public void DeletingAnImageLeavesItOutOfTheSavedLevel()
		{
			Program.Execute("click Static Images Tab");
			Program.Execute("click Static Images/Column");
			Program.Tap(new Vector2(2, 7));
			Program.Execute("click Static Images/Torch");
			Program.Tap(new Vector2(3, 7));
			// Inspector/Delete acts on the last placed image, Torch, so only Column remains.
			Program.Execute("click Inspector/Delete");
			Program.Execute("click Save");

			Assert.Equal("Column", ApplicationManager.GetLevelEditor(1).staticImages.Single().name);
		}
	}
}
