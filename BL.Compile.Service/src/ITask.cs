namespace BL.Compile.Service
{
    internal interface ITask
    {
        /// <summary>
        /// 单元结果
        /// </summary>
        /// <history date="May-13-2011">Resolve first release issues:1. reduce log.</history>
        void Run();
    }
}
