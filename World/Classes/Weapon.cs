/*
 * Holds a weapon's string ID and four integer stats in private fields, each exposed by a plain
 * get/set property with no logic of its own.
 */
using System;

namespace World.Classes
{
    public class Weapon
    {
        private string m_ID;
        /// <summary>
        /// No setter checks its value, so negative numbers are kept and DamageStart may be set
        /// above DamageEnd.
        /// </summary>
        private int m_DamageStart;
        private int m_DamageEnd;
        private int m_Range;
        private int m_Accuracy;

        public string ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        public int DamageStart
        {
            get { return m_DamageStart; }
            set { m_DamageStart = value; }
        }

        public int DamageEnd
        {
            get { return m_DamageEnd; }
            set { m_DamageEnd = value; }
        }

        public int Range
        {
            get { return m_Range; }
            set { m_Range = value; }
        }

        public int Accuracy
        {
            get { return m_Accuracy; }
            set { m_Accuracy = value; }
        }
    }
}
