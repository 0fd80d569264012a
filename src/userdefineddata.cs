/*
 * Holds twenty untyped user-defined slots, UserDefined1 through UserDefined20. Each is a private
 * object field behind a public get/set property that stores and returns the reference unchanged.
 * The slots are independent: no property reads or changes another, and nothing checks what type is
 * stored. Every accessor and the constructor are marked NoInlining, so each stays a separate call
 * for the JIT. A new instance has all twenty slots null.
 */
using System.Runtime.CompilerServices;

namespace QrDisplayPaymentGateway
{
public class Userdefineddata
    {
        /// <summary>
        /// Typed as object, like all twenty fields, so a caller can store a string, a number, a
        /// date or null. Value types such as int are boxed on set and must be cast back on read:
        /// (int)UserDefined1 works only if an int was stored, and throws InvalidCastException if,
        /// say, the string "5" was.
        /// </summary>
        private object userDefined1;

        private object userDefined2;

        private object userDefined3;

        private object userDefined4;

        private object userDefined5;

        private object userDefined6;

        private object userDefined7;

        private object userDefined8;

        private object userDefined9;

        private object userDefined10;

        private object userDefined11;

        private object userDefined12;

        private object userDefined13;

        private object userDefined14;

        private object userDefined15;

        private object userDefined16;

        private object userDefined17;

        private object userDefined18;

        private object userDefined19;

        private object userDefined20;

        public object UserDefined1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns the same reference that was set, so a mutable object stored here can
                // also be changed through the caller's own reference.
                return userDefined1;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Overwrites any previous value without checks; assigning null clears the slot.
                userDefined1 = value;
            }
        }

        public object UserDefined2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userDefined2;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined2 = value;
            }
        }

        public object UserDefined3
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userDefined3;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined3 = value;
            }
        }

        public object UserDefined4
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userDefined4;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined4 = value;
            }
        }

        public object UserDefined5
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userDefined5;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined5 = value;
            }
        }

        public object UserDefined6
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userDefined6;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined6 = value;
            }
        }

        /// <summary>
        /// Comparing slots needs Equals rather than ==, since == on two object-typed values
        /// compares references: the int 7 boxed into two different slots gives two objects that are
        /// not == to each other.
        /// </summary>
        public object UserDefined7
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userDefined7;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined7 = value;
            }
        }

        public object UserDefined8
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userDefined8;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined8 = value;
            }
        }

        public object UserDefined9
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userDefined9;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined9 = value;
            }
        }

        /// <summary>
        /// The numbering carries no ordering rule; slot 10 may be set while slots 1 through 9 stay
        /// null, so a reader must test each slot for null on its own.
        /// </summary>
        public object UserDefined10
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userDefined10;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined10 = value;
            }
        }

        public object UserDefined11
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userDefined11;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined11 = value;
            }
        }

        public object UserDefined12
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userDefined12;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined12 = value;
            }
        }

        /// <summary>
        /// Storing a struct boxes a copy, so later changes to the caller's struct variable do not
        /// reach the value held here.
        /// </summary>
        public object UserDefined13
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userDefined13;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined13 = value;
            }
        }

        public object UserDefined14
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userDefined14;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined14 = value;
            }
        }

        public object UserDefined15
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userDefined15;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined15 = value;
            }
        }

        public object UserDefined16
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userDefined16;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined16 = value;
            }
        }

        public object UserDefined17
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userDefined17;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined17 = value;
            }
        }

        public object UserDefined18
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The getter does no conversion: a DateTime stored here comes back as a boxed
                // DateTime, and calling ToString on it uses the current culture's format.
                return userDefined18;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined18 = value;
            }
        }

        public object UserDefined19
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userDefined19;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined19 = value;
            }
        }

        /// <summary>
        /// Last of the slots; there is no indexer or collection, so code that walks all twenty must
        /// name each property in turn.
        /// </summary>
        public object UserDefined20
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userDefined20;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userDefined20 = value;
            }
        }

        /// <summary>
        /// The body is empty, so each slot starts as null: a getter called before any set returns
        /// null, and unboxing that to a value type such as (int) throws NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Userdefineddata()
        {
        }
    }
}
