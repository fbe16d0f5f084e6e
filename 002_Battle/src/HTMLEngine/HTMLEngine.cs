using System;
using System.Runtime;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Cryptography;

namespace HTMLEngine
{
    /// <summary>委托: GameLib 中需要使用pool来生成对象的类都必须提供一个 pool的handle
    /// </summary>
    delegate void ObjectPoolHandler(PoolableObject obj);

    /// <summary>Logging 日志 level
    /// </summary>
    public enum HtLogLevel
    {
        /// <summary>
        /// Levels rise with severity, so a minimum level can be compared with &gt;=.
        /// </summary>
        Debug = 0,
        Info = 1,
        Warning = 2,
        Error = 3
    }
}


namespace HTMLEngine.Core
{
    /// <summary>
    /// Font style enumerates font properties that can be combined via bitwise operations
    /// </summary>
    [Flags]
    enum FontStyle
    {
        /// <summary>
        /// Flags combine with |, so Bold | Italic is 3, and Normal sets no bits.
        /// </summary>
        Normal = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strike = 8
    }
    /// <summary>
    /// Not marked [Flags], unlike FontStyle and DrawTextDeco.
    /// </summary>
    public enum DrawTextEffect
    {
        None = 0,
        Shadow = 1,
        Outline = 2
    }
    /// <summary>
    /// 文字修饰 下划线和 删除线不能写在这里, 因为这些想全局化设置, 写的话, 就要设置字号的子字段
    /// </summary>
    [Flags]
    enum DrawTextDeco
    {
        /// <summary>
        /// Bit values combine, so Underline | Strike is 3, and None is zero.
        /// </summary>
        None = 0,
        Underline = 1,
        Strike = 2
    }

    /// <summary>
    /// V align on per block basis: bottom, middle and top
    /// </summary>
    enum VertAlign
    {
        Top,
        Middle,
        Bottom
    }

    /// <summary>
    /// Block text alignment: left, right and center
    /// </summary>
    enum TextAlign
    {
        Left,
        Right,
        Center,
        Justify
    }

    /// <summary>
    /// ReaderDelegate 作为协议与编译方法 委托和接近事件回调作为分割
    /// </summary>
    delegate Boolean ReaderDelegate(Reader reader);
}
