using System;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.ComponentModel.Design;


namespace Dalvador.Controls
{
    /// <summary>
    /// Collection of Actions
    /// </summary>
    public class ActionCollection : System.Collections.CollectionBase
    {

        private ActionListProvider FProvider;
        internal ActionListProvider Provider
        {
            get { return FProvider; }
            set { FProvider = value; }
        }
        /// <summary>
        /// Add Action to collection
        /// </summary>
        /// <param name="act"></param>
        public Action Add(Action act)
        {
            InnerList.Add( act );
            act.Provider = FProvider;
            return act;
        }
        /// <summary>
        /// Remove Action from collection Action
        /// </summary>
        /// <param name="Act"></param>
        public void Remove(Action Act)
        {
            InnerList.Remove( Act );
        }
        /// <summary>
        /// Searching Action in collection
        /// Action numbered from 0
        /// </summary>
        public Action this[int i]
        {
            get
            {
                return ( Action )InnerList[i];
            }
        }

    }
}
