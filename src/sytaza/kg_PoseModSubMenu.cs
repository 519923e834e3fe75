/*
 * Base class for a submenu: a name, one label per slot, and empty virtual hooks that subclasses
 * override. It offers nine numbered actions in each of three groups (plain, Left and Right), plus
 * Close, OnOpen and OnClose. A subclass overrides only the hooks it needs, and the rest stay
 * no-ops.
 */
namespace sytaza
{
    public class kg_PoseModSubMenu
    {
        public string Name;
        /// <summary>
        /// The length is read from kg_PoseMod2.LabelCount each time an instance is created; entries
        /// start null.
        /// </summary>
        public string[] Labels = new string[kg_PoseMod2.LabelCount];

        public virtual void Func1()
        {
        }
        public virtual void Func2()
        {
        }
        public virtual void Func3()
        {
        }
        public virtual void Func4()
        {
        }
        public virtual void Func5()
        {
        }
        public virtual void Func6()
        {
        }
        public virtual void Func7()
        {
        }
        public virtual void Func8()
        {
        }
        public virtual void Func9()
        {
        }

        /// <summary>
        /// Close, OnOpen and OnClose are separate hooks; a subclass fills in whichever it needs.
        /// </summary>
        public virtual void Close()
        {
        }

        public virtual void OnOpen()
        {
        }
        public virtual void OnClose()
        {
        }

        /// <summary>
        /// Left-group actions, mirroring the numbered Func slots.
        /// </summary>
        public virtual void LeftFunc1()
        {
        }
        public virtual void LeftFunc2()
        {
        }
        public virtual void LeftFunc3()
        {
        }
        public virtual void LeftFunc4()
        {
        }
        public virtual void LeftFunc5()
        {
        }
        public virtual void LeftFunc6()
        {
        }
        public virtual void LeftFunc7()
        {
        }
        public virtual void LeftFunc8()
        {
        }
        public virtual void LeftFunc9()
        {
        }

        /// <summary>
        /// Right-group actions, mirroring the numbered Func slots.
        /// </summary>
        public virtual void RightFunc1()
        {
        }
        public virtual void RightFunc2()
        {
        }
        public virtual void RightFunc3()
        {
        }
        public virtual void RightFunc4()
        {
        }
        public virtual void RightFunc5()
        {
        }
        public virtual void RightFunc6()
        {
        }
        public virtual void RightFunc7()
        {
        }
        public virtual void RightFunc8()
        {
        }
        public virtual void RightFunc9()
        {
        }
    }
}
