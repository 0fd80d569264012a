/*
 * Holds a customer's contact and location details as eleven separately settable values, with no
 * logic between them. Each property simply stores and returns its own private field. Nothing is
 * validated, converted or derived, and setting one property never changes another.
 */
namespace QrDisplayPaymentGateway
{
    /// <summary>
    /// Instances are plain mutable holders. A new object starts with every field null, and a value
    /// read back is the very reference that was last assigned.
    /// </summary>
    public class Orderpaymentcustomerdata
    {
        /// <summary>
        /// All fields are typed object, so any value is accepted, whether a number, a string or
        /// null. Code reading them must check the runtime type before casting.
        /// </summary>
        private object firstName;

        private object lastName;

        private object address;

        private object city;

        private object state;

        private object zipCode;

        private object country;

        private object mobileNo;

        private object email;

        private object userId;

        private object ipAddress;

        /// <summary>
        /// Returns null until assigned. The same pass-through pattern holds for each property
        /// below, so none of them trims, formats or rejects input.
        /// </summary>
        public object FirstName
        {
            get
            {
                return firstName;
            }
            set
            {
                firstName = value;
            }
        }

        public object LastName
        {
            get
            {
                return lastName;
            }
            set
            {
                lastName = value;
            }
        }

        public object Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
            }
        }

        public object City
        {
            get
            {
                return city;
            }
            set
            {
                city = value;
            }
        }

        public object State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
            }
        }

        public object ZipCode
        {
            get
            {
                return zipCode;
            }
            set
            {
                zipCode = value;
            }
        }

        public object Country
        {
            get
            {
                return country;
            }
            set
            {
                country = value;
            }
        }

        public object MobileNo
        {
            get
            {
                return mobileNo;
            }
            set
            {
                mobileNo = value;
            }
        }

        public object Email
        {
            get
            {
                return email;
            }
            set
            {
                email = value;
            }
        }

        public object UserId
        {
            get
            {
                return userId;
            }
            set
            {
                userId = value;
            }
        }

        /// <summary>
        /// Like the rest, IpAddress keeps whatever object it is given, so a string and any other
        /// type are accepted equally.
        /// </summary>
        public object IpAddress
        {
            get
            {
                return ipAddress;
            }
            set
            {
                ipAddress = value;
            }
        }
    }
}
