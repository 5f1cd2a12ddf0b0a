/*
 * A serializable list of Vector2 points, returned by tessellation and intersection methods.
 */
using System;
using System.Collections.Generic;

namespace FMGeometry
{
    [Serializable]
    public class VectorList : List<Vector2>
    {
        public VectorList()
        {
        }

        public VectorList(IEnumerable<Vector2> items) : base(items)
        {
        }
    }
}
