/*
 * Keeps the saved painting state of one artwork mesh, with one progress value per triangle, and
 * reconciles that state with the current mesh through Validate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PolyArtbook.Serialization
{
	public class MeshStateData : Serializable<MeshStateData>
	{
		private MeshStateData()
		{
		}

		public int Locked;
		public float[] Progress = new float[0];								// Прогресс закраски фрагментов (полигонов)
		public bool Edited;													// Была ли работа уже начата и изменена
		public bool Unlocked;												// Была ли работа уже начата хоть раз
		public List<int> History = new List<int>();							// Последовательность закрашивания полигонов

		public static MeshStateData Create( ArtworkData artwork )
		{
			var data = new MeshStateData();

			// Three indices make one triangle, so 12 indices give 4 polygons, all starting at zero
			// progress.
			var polygonCount = artwork.Mesh.triangles.Length / 3;

			data.Progress = new float[polygonCount];
			data.Locked   = artwork.Locked;

			return data;
		}

		public void Validate( Mesh mesh )
		{
			var polygonCount = mesh.triangles.Length / 3;

			// On a size change the leading values are kept: 5 saved values on a 3-polygon mesh
			// keep the first 3.
			if ( this.Progress.Length != polygonCount )
			{
				var progress  = this.Progress;
					this.Progress = new float[polygonCount];

				for ( var i = 0; i < Mathf.Min( polygonCount, progress.Length ); i++ )
				{
					this.Progress[i] = progress[i];
				}
			}

			var countOfComplete = 0;

			for ( int i = 0; i < polygonCount; i++ )
			{
				if ( this.Progress[i] == 1f )
				{
					countOfComplete++;
				}
			}

			this.History.RemoveAll( index => index > polygonCount - 1 );

			// A history that doesn't match the complete count is rebuilt in ascending index order,
			// so the original painting order is lost.
			if ( this.History.Count != countOfComplete )
			{
				this.History.Clear();
			}

			if ( this.History.Count == 0 )
			{
				for ( int i = 0; i < polygonCount; i++ )
				{
					if ( this.Progress[i] == 1f )
						this.History.Add( i );
				}
			}
		}
	}
}
