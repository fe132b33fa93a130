/*
 * Maps a user record to and from JSON with Newtonsoft.Json, each JsonProperty naming the key its
 * property binds to. It nests lists of segments, skills, technologies and products, plus an
 * experience object and a site object. Password, confirmPassword and token travel in the same
 * object as the profile fields.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AldaLin.Models
{
    public class ResetPasswordModel
    {
        [JsonProperty("actionType")]
        public string actionType { get; set; }

        [JsonProperty("confirmPassword")]
        public string confirmPassword { get; set; }

        /// <summary>
        /// DateTime is not nullable, so a missing date key leaves DateTime.MinValue, which callers
        /// cannot tell apart from a real value. This holds for every date here.
        /// </summary>
        [JsonProperty("createdDate")]
        public DateTime createdDate { get; set; }

        [JsonProperty("description")]
        public string description { get; set; }

        [JsonProperty("emailId")]
        public string emailId { get; set; }

        /// <summary>
        /// A missing experience key leaves 0.
        /// </summary>
        [JsonProperty("experience")]
        public int experience { get; set; }

        [JsonProperty("firstName")]
        public string firstName { get; set; }

        /// <summary>
        /// These flags are typed object, so they keep whatever JSON value arrives, such as a bool,
        /// number, string or null. Callers must check the runtime type before use.
        /// </summary>
        [JsonProperty("isActive")]
        public object isActive { get; set; }

        [JsonProperty("isEmailSent")]
        public object isEmailSent { get; set; }

        [JsonProperty("isProfilePicRemoved")]
        public object isProfilePicRemoved { get; set; }

        [JsonProperty("isRegisterd")]
        public object isRegisterd { get; set; }

        [JsonProperty("isTermsAgreed")]
        public object isTermsAgreed { get; set; }

        [JsonProperty("lastName")]
        public string lastName { get; set; }

        [JsonProperty("loggedInTime")]
        public DateTime loggedInTime { get; set; }

        [JsonProperty("loggedOutTime")]
        public DateTime loggedOutTime { get; set; }

        [JsonProperty("password")]
        public string password { get; set; }

        [JsonProperty("phoneNo")]
        public string phoneNo { get; set; }

        /// <summary>
        /// List properties stay null when their key is absent, so check before enumerating.
        /// </summary>
        [JsonProperty("products")]
        public IList<Product> products { get; set; }

        [JsonProperty("profileImgData")]
        public string profileImgData { get; set; }

        [JsonProperty("profilePicPath")]
        public string profilePicPath { get; set; }

        [JsonProperty("role")]
        public string role { get; set; }

        [JsonProperty("segments")]
        public IList<Segment> segments { get; set; }

        [JsonProperty("site")]
        public string site { get; set; }

        [JsonProperty("skills")]
        public IList<Skill> skills { get; set; }

        [JsonProperty("technologies")]
        public IList<Technology> technologies { get; set; }

        [JsonProperty("token")]
        public string token { get; set; }

        [JsonProperty("uexperience")]
        public Uexperience uexperience { get; set; }

        [JsonProperty("uniqueId")]
        public string uniqueId { get; set; }

        [JsonProperty("updatedDate")]
        public DateTime updatedDate { get; set; }

        [JsonProperty("userId")]
        public string userId { get; set; }

        [JsonProperty("userName")]
        public string userName { get; set; }

        [JsonProperty("userType")]
        public string userType { get; set; }

        [JsonProperty("usite")]
        public Usite usite { get; set; }
    }
}
