using System;
using System.ComponentModel.Design;

namespace Dalvador.Controls {
    /// <summary>
    /// Provides a CollectionEditor for all Controls containing Actions.
    /// </summary>
    class ActionCollectionEditor : System.ComponentModel.Design.CollectionEditor {
        /// <summary>
        /// Initializes a new instance of the ActionCollectionEditor.
        /// </summary>
        /// <param name="type">The type of the collection for this editor to edit.</param>
        public ActionCollectionEditor(Type type)
            : base(type) {
        }

        /// <summary>
        /// Sets the specified array of objects as the items of the collection.
        /// </summary>
        /// <param name="value">The array of objects to set as the collection items.</param>
        /// <returns>The newly created collection object.</returns>
        protected override object SetItems(object editValue, object[] value) {
            // editValue must be an ActionCollection, otherwise the cast throws
            // InvalidCastException.
            ActionCollection collection = (ActionCollection)editValue;
            object val = base.SetItems(editValue, value);
            // Runs after the base has stored the items. Each action then gets the collection's
            // Provider, so actions added in the designer share the owning control's provider.
            // Every item in value must be an Action.
            foreach (Action action in value) {
                action.Provider = collection.Provider;
            }

            return val;
        } // protected override object SetItems(object editValue, object[] value) {...}
    } // class ActionCollectionEditor {...}
} // namespace Dalvador.Controls {...}
