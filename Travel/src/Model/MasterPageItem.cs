/*
 * A menu entry made of a title, an icon source and a System.Type value.
 */
using System;
namespace Travel.Model
{
    public class MasterPageItem
    {
        public string Title { get; set; }
        public string IconSource { get; set; }
        public Type TargetType { get; set; }
    }
}
