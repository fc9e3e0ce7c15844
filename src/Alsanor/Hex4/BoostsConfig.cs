/*
 * Holds the post-game package offers and the climber continue price read from config JSON. Update
 * reads the price first, keeping the current value when the key is missing (10 from the
 * constructor). It then rebuilds the regular package list and the discount package list from their
 * arrays. GetPackage and GetDiscountPackage index into those lists afterwards.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class BoostsConfig : IBoostsConfig
    {
        private const string KEY_CLIMBER_CONTINUE_PRICE = "climberContinuePrice";
        public int climberContinuePrice { get; private set; } // 攀登者继续一局需要的钻石数量

        public BoostsConfig()
        {
            climberContinuePrice = 10;
        }
            
        public void Update(JSONNode data)
        {
            climberContinuePrice = data.GetInt(KEY_CLIMBER_CONTINUE_PRICE, climberContinuePrice);
            InitPostGamePackages(data.GetCollection("postGamePackages", null));
            InitDiscountPostGamePackages(data.GetCollection("postGamePackagesDiscount", null));
        }

        private IList<PostGamePackage> _packages = new List<PostGamePackage>();

        private void InitDiscountPostGamePackages(IList<JSONNode> list)
        {
            // Cleared first so repeated Update calls replace the discount packages instead of
            // appending to them.
            _discountPackages.Clear();
            foreach (JSONNode node in list)
            {
                var package = new PostGamePackage();
                package.Update(node);
                _discountPackages.Add(package);
            }
        }

        private void InitPostGamePackages(IList<JSONNode> list)
        {
            // Cleared first for the same reason, so each Update leaves only the packages from the
            // latest JSON.
            _packages.Clear();
            foreach (JSONNode node in list)
            {
                var package = new PostGamePackage();
                package.Update(node);
                _packages.Add(package);
            }
        }

        private IList<PostGamePackage> _discountPackages = new List<PostGamePackage>();

        public PostGamePackage GetDiscountPackage(int index)
        {
            // An index past the end is clamped to the last package, e.g. index 4 with three
            // packages returns package 2. A negative index or an empty list is not clamped and
            // fails in the indexer.
            index = Math.Min(index, _discountPackages.Count - 1);
            return _discountPackages[index];
        }

        public PostGamePackage GetPackage(int index)
        {
            // Same clamping as GetDiscountPackage, applied to the regular packages.
            index = Math.Min(index, _packages.Count - 1);
            return _packages[index];
        }
    }
}
