/*
 * Describes service endpoints as a server, an environment and an address, and builds a default
 * table of them. GenerateDefaultEndpoints builds a new list of new Endpoint objects on every call,
 * so a caller can change its copy without affecting lists returned to other callers.
 */
using System.Collections.Generic;

using UnityEngine;

namespace PLServices {
    public class ServicesConfigData {
        public enum Server {
            Datacubes,
            Passport,
            Tiptop
        }

        public enum Environment {
            Staging,
            Production
        }

        /// <summary>
        /// Marked serializable with public fields, so Unity's serializer can save and show all
        /// three values.
        /// </summary>
        [System.Serializable]
        public class Endpoint {
            public Server server;

            public Environment environment;

            public string address;

            public Endpoint(Server server, Environment environment, string address) {
                this.server      = server;
                this.environment = environment;
                this.address     = address;
            }

            //Endpoints are equal when server and environment match, so generic "find" and "exists" look them up by that pair
            public override bool Equals(object obj) {
                var other = obj as Endpoint;
                if (other == null) {
                    return false;
                }

                // The address is ignored here, so two Datacubes Staging entries with different
                // URLs compare equal.
                return server == other.server && environment == other.environment;
            }
        }
        
        public static List<Endpoint> GenerateDefaultEndpoints() {
            // Six entries, one for each Server and Environment pair. Tiptop addresses end in a
            // literal <gamename> segment that this code never replaces.
            return new List<Endpoint> {
                CreateEndpoint(Server.Datacubes, Environment.Staging, "https://datacubes-test.game-services.example"),
                CreateEndpoint(Server.Datacubes, Environment.Production, "https://datacubes-prod.game-services.example"),
                CreateEndpoint(Server.Passport, Environment.Staging, "https://passport-test.game-services.example"),
                CreateEndpoint(Server.Passport, Environment.Production, "https://passport-prod.game-services.example"),
                CreateEndpoint(Server.Tiptop, Environment.Staging, "https://tiptop-test.game-services.example/games/<gamename>"),
                CreateEndpoint(Server.Tiptop, Environment.Production, "https://tiptop-prod.game-services.example/games/<gamename>")
            };
        }

        /// <summary>
        /// Passes its arguments unchanged to the Endpoint constructor.
        /// </summary>
        private static Endpoint CreateEndpoint(Server id, Environment type, string url) {
            return new Endpoint(id, type, url);
        }
    }
}
