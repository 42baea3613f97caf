/*
 * Wraps a non-negative integer id; a negative value is rejected at construction with
 * ArgumentOutOfRangeException.
 */
namespace BL.Compile.Core.Ish {
    using System;
    
    public class IshId {
        private int value;

        public IshId(int value) {
            if (value < 0) {
                throw new ArgumentOutOfRangeException("id");
            }
            this.value = value;
        }

        public int Value {
            get { return this.value; }
        }
    }
}
