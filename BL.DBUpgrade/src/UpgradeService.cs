/*
 * Declares a Record-processing callback that takes a parent name, and a flag enum of update kinds.
 */
using Pritatro.CommonCPS.Server.EntityModel;
using System;

namespace BL.DBUpgrade
{
    internal delegate void ProcessDBNode(Record record, string parentName);

    /// <summary>
    /// Each value is one bit, so kinds combine: Modify | Order gives 0x21.
    /// </summary>
    [Flags]
    internal enum UpdateType : long
    {
        None        = 0x00, // 无
        Modify      = 0x01, // 修改
        Create      = 0x02, // 新创建
        Add         = 0x04, // 添加
        Remove      = 0x08, // 移除
        Delete      = 0x10, // 删除
        Order       = 0x20, // 排序
    }
}
