namespace BL.Compile.Interface.Converters {
    using BL.Core.Interface;

    public class OneBaseRefFieldConverter : BLRefFieldConverter {
        //Add 1 when packing, obtain the reference index which base is 1
        protected override int GetPackingRefIndex(IRecord rec) {
            return rec.RecNum + 1;
        }

        //Dec 1 when unpacking, because the reference index is the 1-based index
        protected override int GetUnpackingRefIndex(int index) {
            return index - 1;
        }
    }
}
