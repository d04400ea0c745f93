/*
 * Holds one building entry read from the building XML config.
 */
using System;

namespace SaveThePrincessProject.Towers.Halos
{
    public class BuildingData
    {
        public String title;
        public int height;
        public String photoName;
    }
}
