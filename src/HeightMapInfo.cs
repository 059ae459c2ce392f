/*
 * The heights of a terrain as read from content by HeightMapInfoReader: one height per grid point,
 * and the spacing between neighbouring points. HeightmapObject turns it into a JigLibX heightmap.
 */
namespace AvatarWrapper
{
    /// <summary>
    /// Holds a terrain's heights and the distance between its grid points.
    /// </summary>
    public class HeightMapInfo
    {
        #region Fields
        /// <summary>
        /// The height of each grid point, indexed [row, column] as the reader fills them.
        /// </summary>
        public float[,] heights;
        /// <summary>
        /// The distance between two neighbouring grid points, along X and along Z.
        /// </summary>
        public float terrainScale;
        #endregion

        #region Initialization
        public HeightMapInfo(float[,] heights, float terrainScale)
        {
            this.heights = heights;
            this.terrainScale = terrainScale;
        }
        #endregion
    }
}
