namespace BL.Compile.Service.Callback
{
    /// <summary>
    /// 执行器接口
    /// </summary>
    /// <history date="Nov-16-2010">First version</history>
    internal interface ICallbackExecutor<TResult, TElement>
    {
        /// <summary>
        /// 执行
        /// </summary>
        TResult Execute(TElement element);
    }
}
