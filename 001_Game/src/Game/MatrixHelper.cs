/*
 * Helpers for a 3D grid stored as nested lists indexed by x, then y, then z, with world positions
 * rounded to the nearest cell. Reads outside the grid return the default value, while AddElement
 * throws. So neighbours can be probed freely, but placements must be in bounds. A cell is empty
 * when it holds default(T), or for Unity objects when the object is destroyed, and the enumeration
 * helpers skip such cells.
 */
using System;
using System.Collections.Generic;
using Game.GameData;
using UniRx;
using UnityEngine;

namespace Game
{
    public class MatrixHelper
    {
        private static readonly Voxel.Side[] Sides =
        {
            Voxel.Side.Top, Voxel.Side.Down, Voxel.Side.Left, Voxel.Side.Right, Voxel.Side.Front, Voxel.Side.Back
        };

        public List<List<List<T>>> InitMatrix<T>(int width, int height, int depth)
        {
            var matrix = new List<List<List<T>>>(width);
            for (int x = 0; x < width; x++)
            {
                var plane = new List<List<T>>(height);
                for (int y = 0; y < height; y++)
                {
                    // new T[depth] fills each row with default values, so every cell exists and
                    // starts empty. Example: 2, 3, 4 gives 2 planes of 3 rows of 4 cells.
                    plane.Add(new List<T>(new T[depth]));
                }
                matrix.Add(plane);
            }
            return matrix;
        }

        public T GetElement<T>(List<List<List<T>>> matrix, int x, int y, int z)
        {
            // Each axis is checked against its own list, so planes or rows of uneven length are
            // handled too.
            if (x < 0 || x >= matrix.Count || y < 0 || y >= matrix[x].Count || z < 0 || z >= matrix[x][y].Count)
            {
                return default(T);
            }
            return matrix[x][y][z];
        }

        public T GetElement<T>(List<List<List<T>>> matrix, Vector3 position)
        {
            // Mathf.RoundToInt rounds halves to even, so 2.5 maps to cell 2 and 3.5 to cell 4.
            return GetElement(matrix, Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.y), Mathf.RoundToInt(position.z));
        }

        public void AddElement<T>(List<List<List<T>>> matrix, Vector3 position, T element)
        {
            int x = Mathf.RoundToInt(position.x);
            int y = Mathf.RoundToInt(position.y);
            int z = Mathf.RoundToInt(position.z);
            if (x < 0 || x >= matrix.Count || y < 0 || y >= matrix[x].Count || z < 0 || z >= matrix[x][y].Count)
            {
                // An out-of-range placement throws with the position text, unlike GetElement,
                // which returns default.
                throw new ArgumentOutOfRangeException(nameof(position), position.ToString());
            }
            matrix[x][y][z] = element;
        }

        public IEnumerable<T> GetElements<T>(List<List<List<T>>> matrix)
        {
            foreach (var plane in matrix)
            {
                foreach (var row in plane)
                {
                    foreach (var element in row)
                    {
                        // Yields lazily in x, y, z order and skips empty cells.
                        if (!IsEmpty(element))
                        {
                            yield return element;
                        }
                    }
                }
            }
        }

        public List<T> GetElementsByY<T>(List<List<List<T>>> matrix, int y)
        {
            var elements = new List<T>();
            foreach (var plane in matrix)
            {
                // A y outside a plane's row range skips that plane, so an invalid y gives an empty
                // list rather than an exception.
                if (y < 0 || y >= plane.Count)
                {
                    continue;
                }
                foreach (var element in plane[y])
                {
                    if (!IsEmpty(element))
                    {
                        elements.Add(element);
                    }
                }
            }
            return elements;
        }

        public Dictionary<Voxel.Side, T> GetDirectNeighbours<T>(List<List<List<T>>> matrix, Vector3 position)
        {
            var neighbours = new Dictionary<Voxel.Side, T>();
            foreach (var side in Sides)
            {
                // Looks up the cell at the position plus each side's direction offset. Lookups off
                // the grid give default, which counts as empty, so edge cells return fewer
                // entries.
                var neighbour = GetElement(matrix, position + Voxel.Direction[side]);
                if (!IsEmpty(neighbour))
                {
                    neighbours.Add(side, neighbour);
                }
            }
            return neighbours;
        }

        public IObservable<T> ObserveElements<T>(List<List<List<T>>> matrix, bool skipEmpty)
        {
            var elements = new List<T>();
            foreach (var plane in matrix)
            {
                foreach (var row in plane)
                {
                    foreach (var element in row)
                    {
                        // With skipEmpty false, every cell is included in x, y, z order. The list
                        // is a snapshot taken now, so later grid changes are not emitted.
                        if (!skipEmpty || !IsEmpty(element))
                        {
                            elements.Add(element);
                        }
                    }
                }
            }
            return elements.ToObservable();
        }

        private static bool IsEmpty<T>(T element)
        {
            // Unity's overloaded == treats destroyed objects as null, so a destroyed object counts
            // as empty even though the reference remains.
            if (element is UnityEngine.Object unityObject)
            {
                return unityObject == null;
            }
            // For value types the default, such as 0, counts as empty.
            return EqualityComparer<T>.Default.Equals(element, default(T));
        }
    }
}
