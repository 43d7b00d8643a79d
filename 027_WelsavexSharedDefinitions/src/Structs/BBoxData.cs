namespace Welsavex.Shared.Definitions.Structs
{
    /// <summary>
    /// A character's box in image pixels: left, top, right, bottom.
    /// </summary>
    public struct BBoxData
    {
        public int X0, Y0, X1, Y1;

        public BBoxData(int x0, int y0, int x1, int y1)
        {
            X0 = x0; Y0 = y0; X1 = x1; Y1 = y1;
        }
    }
}
