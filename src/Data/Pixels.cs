/*
 * Stores two box edge values, a Left value and a Cut flag in plain fields; the properties read and
 * write them unchanged with no validation, so a new instance holds zeros and false.
 */
namespace DayPilot.Web.Ui.Data
{
    internal class Pixels
    {
        private int boxLeft;
        private int boxRight;
        private bool cut;
        private int left;

        public int BoxLeft
        {
            get { return boxLeft; }
            set { boxLeft = value; }
        }

        public int BoxRight
        {
            get { return boxRight; }
            set { boxRight = value; }
        }

        public bool Cut
        {
            get { return cut; }
            set { cut = value; }
        }

        public int Left
        {
            get { return left; }
            set { left = value; }
        }
    }
}
