/*
 * Plain red, green and blue weights; a default value has all three at zero.
 */
namespace JalbeNix.Vision.Data
{
    public struct ColorWeight
    {
        public double Red { get; set; } 
        public double Green { get; set; } 
        public double Blue { get; set; } 
    }
}
