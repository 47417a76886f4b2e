using System;
using System.ComponentModel.Design;

namespace Dalvador.Controls {
    /// <summary>
    /// This exception are used, when adding an action to the collection,
    /// when this action already exists in collection.
    /// </summary>
    public class ActionAlreadyExistsException : ArgumentException {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActionAlreadyExistsException"/> class.
        /// </summary>
        public ActionAlreadyExistsException() {
        } // public ActionAlreadyExistsException() {...}
    } // public class ActionAlreadyExistsException : ArgumentException {...}
} // namespace Dalvador.Controls {...}
