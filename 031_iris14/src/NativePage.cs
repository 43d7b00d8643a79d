/*
 * Holds one parsed page: its lines plus resolution, width and height.
 */
using System.Collections.Generic;

namespace iris14
{
    class NativePage
    {
        public List<LineInfo> PageLines { get; set; }

        public int Resolution { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
