using System;
using System.Net;
using System.Text.RegularExpressions;

namespace CAS3Api {
    public class Utils {

        public static string CreateValidS3BucketName(string stringToEval) {

            // must be between 3-63 characters long
            if (string.IsNullOrEmpty(stringToEval) || stringToEval.Length < 3 || stringToEval.Length > 63) {
                throw new Exception("Invalid S3 Bucket name length");
            }

            // replace upper chars with lower
            var stringToReturn = stringToEval.ToLower();

            // cannot have dash dot combo
            if (stringToReturn.Contains("-.") || stringToReturn.Contains(".-")) {
                throw new Exception("S3 Bucket name cannot have dash dot combination");
            }

            // must begin with lower case letter or number
            if (!Regex.IsMatch(stringToReturn, "^[a-z0-9]")) {
                throw new Exception("S3 Bucket name must begin with a letter or a number");
            }

            // cannot end with a period
            if (stringToReturn.EndsWith(".")) {
                stringToReturn = stringToReturn.Substring(0, stringToReturn.Length - 1);
            }

            // cannot have anything other than lower case characters, numbers, underscores, periods, dashes
            if (!Regex.IsMatch(stringToReturn, "^[a-z0-9_\\.\\-]+$")) {
                throw new Exception("S3 Bucket name has invalid characters (valid characters: a-z, 0-9, _, ., -)");
            }

            // valid 3-63 character length
            if (stringToReturn.Length < 3) {
                throw new Exception("Invalid S3 Bucket name length");
            }

            return stringToReturn;
        }

        public static string CreateValidS3FileName(string stringToEval) {

            // must be greater than 1 character in length
            if (string.IsNullOrEmpty(stringToEval)) {
                throw new Exception("Invalid S3 File name length");
            }

            // replace upper chars with lower
            var stringToReturn = stringToEval.ToLower();

            // must begin with lower case letter or number
            if (!Regex.IsMatch(stringToReturn, "^[a-z0-9]")) {
                throw new Exception("S3 File name must begin with a letter or a number");
            }

            // cannot have anything other than lower case characters, numbers, underscores, periods, dashes
            if (!Regex.IsMatch(stringToReturn, "^[a-z0-9_\\.\\-]+$")) {
                throw new Exception("S3 File name has invalid characters (valid characters: a-z, 0-9, _, ., -)");
            }

            return stringToReturn;
        }

        public static string CreateValidS3FolderName(string stringToEval) {

            // must be between 3-63 characters long
            if (string.IsNullOrEmpty(stringToEval) || stringToEval.Length < 3 || stringToEval.Length > 63) {
                throw new Exception("Invalid S3 Folder name length");
            }

            // Cannot be IP address
            if (IsIpAddress(stringToEval)) {
                throw new Exception("S3 Folder name like IP Address");
            }

            // replace upper chars with lower
            var stringToReturn = stringToEval.ToLower();

            // cannot have dash dot combo
            if (stringToReturn.Contains("-.") || stringToReturn.Contains(".-")) {
                throw new Exception("S3 Folder name cannot have dash dot combination");
            }

            // remove backslashes as they denote directory structure in S3
            if (stringToReturn.Contains("\\")) {
                stringToReturn = stringToReturn.Replace("\\", string.Empty);
            }

            // cannot end with a dash
            if (stringToReturn.EndsWith("-")) {
                stringToReturn = stringToReturn.Substring(0, stringToReturn.Length - 1);
            }

            // must begin with lower case letter or number
            if (!Regex.IsMatch(stringToReturn, "^[a-z0-9]")) {
                throw new Exception("S3 File name must begin with a letter or a number");
            }

            // valid 3-63 character length
            if (stringToReturn.Length < 3) {
                throw new Exception("Invalid S3 Folder name length");
            }

            return stringToReturn;
        }

        public static bool IsIpAddress(string stringToEval) {
            IPAddress address;
            return IPAddress.TryParse(stringToEval, out address);
        }
    }
}
