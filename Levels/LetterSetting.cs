/*
 * Holds a list of letter placements, which stays null until assigned.
 */
using System.Collections.Generic;

namespace Levels
{
    public class LetterSetting
    {
        public List<LetterPlacement> LetterPlacements;

        public LetterSetting()
        {
            LetterPlacements = null;
        }
    }
}
