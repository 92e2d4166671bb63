/*
 * Holds a customer's identity, contacts and car number; Clone makes an independent copy.
 */
using System.Data.Common;

namespace Cascade.Model
{
    public class Client
    {
        public long? Id { get; set; }

        public string Name { get; set; } //ФИО
        public string Phone { get; set; } //Телефон

        public string Email { get; set; } //Electronical mail

        public string CarNumber { get; set; }

        /// <summary>
        /// Strings are immutable and Id is a nullable value, so later edits to either copy never
        /// reach the other.
        /// </summary>
        public Client Clone()
        {
            Client clone = new Client
            {
                Id = this.Id,
                Name = this.Name,
                Phone = this.Phone,
                Email = this.Email,
                CarNumber = this.CarNumber
            };

            return clone;
        }
    }
}
