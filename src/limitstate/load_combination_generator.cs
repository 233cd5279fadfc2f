/*
 * Builds Eurocode-style load combinations for serviceability (SLS) and ultimate (ULS) limit states
 * from a set of load groups. Each group's category string maps to a time class: permanent,
 * variable, accidental or seismic. The builders filter and group by that class and category, then
 * look up psi factors per category in the shared combination factors table.
 * generateDesignSituations runs each list method, making one accidental pass per fire exposure
 * time, and concatenates the results into combinations of terms that pair a load group with a
 * gamma and a psi.
 */
using System.Collections.Generic;
using System.Linq;
using jalrofen.util.collections;

namespace limitstate {
	public class LoadCombinationsGenerator {
		public limitstate.eurocode.ActionCombinationFactorsTable combinationFactors { get; set; }

		/// <summary>
		/// Both builders get the same psi table, which their list methods dereference through
		/// combinationFactors, so it must be non-null. Results come in the order fundamental,
		/// accidental, seismic, frequent, characteristic, quasi-permanent.
		/// </summary>
		public static load_combination[] generateDesignSituations(limitstate.eurocode.load_group[] loadGroups,
			limitstate.eurocode.ActionCombinationFactorsTable ActionsPsi,
			limitstate.eurocode.ActionDesignValuesUlsTable actionDesignValues, int[] fireDesignTimeExposures) {
			var sls = new SlsLoadCombinations { combinationFactors = ActionsPsi };
			var uls = new UlsLoadCombinations { combinationFactors = ActionsPsi };

			// see EC xls for the procedure
			var listFundamental = uls.listFundamental(loadGroups, actionDesignValues);
			// This makes one accidental list per exposure time. With times {30, 60} and at least
			// one impact group, it yields two combinations that differ only in
			// fireExposureTimeMinutes, and with no impact group each list is empty.
			var listAccidental = fireDesignTimeExposures.flatMap(fireExposureTime => uls.listAccidental(loadGroups, fireExposureTime));

			var listSeismic = uls.listSeismic(loadGroups);
			var listCharacteristic = sls.listCharacteristic(loadGroups);
			var listFrequent = sls.listFrequent(loadGroups);
			var listQuasiPermanent = sls.listQuasiPermanent(loadGroups);
			// The final Where drops combinations with no terms, for example the permanent-only
			// base combinations when no self-weight groups exist.
			return Enumerable.Concat(Enumerable.Concat(
				Enumerable.Concat(Enumerable.Concat(
					Enumerable.Concat(listFundamental, listAccidental),
					listSeismic), listFrequent), listCharacteristic), listQuasiPermanent).Where(a => a.loadCaseTerms.Length != 0).ToArray();
		}

		/// <summary>
		/// Groups keep the order in which each category first appears, and members keep input
		/// order, so generated combinations and terms follow the input order.
		/// </summary>
		public static List<(string, List<limitstate.eurocode.load_group>)> groupByCategory(IList<limitstate.eurocode.load_group> loadGroups) {
			return loadGroups.GroupBy(a => a.category, (key, list) => (key, list.ToList())).ToList();
		}

		public static List<limitstate.eurocode.load_group> filterByTimeClass(IList<limitstate.eurocode.load_group> l, ActionCategoryTimeClass timeClassfilter) {
			// Categories that the switch below does not list map to none, so they fall outside the
			// four classes the builders request and are ignored.
			return l.Where(a => mapToTimeClass(a.category) == timeClassfilter).ToList();
		}

		/// <summary>
		/// The match on the category string is exact and case-sensitive, and a null category also
		/// reaches default.
		/// </summary>
		private static ActionCategoryTimeClass mapToTimeClass(string sc) {
			switch (sc) {
				case "structural_self_weight":
					return ActionCategoryTimeClass.permanent;
				case "non_structural_self_weight":
					return ActionCategoryTimeClass.permanent;
				case "category_a":
					return ActionCategoryTimeClass.variable;
				case "category_b":
					return ActionCategoryTimeClass.variable;
				case "category_c":
					return ActionCategoryTimeClass.variable;
				case "category_d":
					return ActionCategoryTimeClass.variable;
				case "category_e":
					return ActionCategoryTimeClass.variable;
				case "category_f":
					return ActionCategoryTimeClass.variable;
				case "category_g":
					return ActionCategoryTimeClass.variable;
				case "category_h":
					return ActionCategoryTimeClass.variable;
				case "snow_higher_than_1000":
					return ActionCategoryTimeClass.variable;
				case "snow_lower_than_1000":
					return ActionCategoryTimeClass.variable;
				case "wind":
					return ActionCategoryTimeClass.variable;
				case "temperature_non_fire":
					return ActionCategoryTimeClass.variable;
				case "impact_from_road_traffic":
					return ActionCategoryTimeClass.accidental;
				case "impact_from_rail_traffic":
					return ActionCategoryTimeClass.accidental;
				case "seismic_action_x":
					return ActionCategoryTimeClass.AE;
				case "seismic_action_y":
					return ActionCategoryTimeClass.AE;
				case "seismic_action_z":
					return ActionCategoryTimeClass.AE;
				default:
					return ActionCategoryTimeClass.none;
			}
		}
	}
	
	/// <summary>
	/// All serviceability terms use gamma 1, and combinationFactors must be set before any list
	/// method is called.
	/// </summary>
	public class SlsLoadCombinations {
		public limitstate.eurocode.ActionCombinationFactorsTable combinationFactors { get; set; }

		/// <summary>
		/// Returns a permanent-only combination first, then one combination for each variable
		/// category taking the lead; the lazy queries run at the final ToArray.
		/// </summary>
		public load_combination[] listCharacteristic(IList<limitstate.eurocode.load_group> loadGroups) {
			var permanentLoadTerms = LoadCombinationsGenerator.filterByTimeClass(loadGroups, ActionCategoryTimeClass.permanent)
				.Select(a => new load_case_term(1.0, 1.0, a));
			var characterist = new load_combination {
				source = "characteristic",
				@class = DesignSituationClass.persistent,
				limitStateType = LimitStateType.sls,
				loadCaseTerms = permanentLoadTerms.ToArray()
			};

			var variableByCategory = LoadCombinationsGenerator.groupByCategory(LoadCombinationsGenerator.filterByTimeClass(loadGroups, ActionCategoryTimeClass.variable));
			// For example, with lead category_a and wind also present, category_a groups get psi
			// 1.0 and wind groups get wind's combinationPsi1. Any term with psi 0 or less is
			// dropped, and variable terms come before permanent ones.
			var variableCombinations = variableByCategory.Select(groupA => {
				return new load_combination {
					source = "characteristic",
					@class = DesignSituationClass.persistent,
					limitStateType = LimitStateType.sls,
					loadCaseTerms = variableByCategory
						.SelectMany(@_ => @_.Item2.Select(groupB => new load_case_term(1.0, groupB.category == groupA.Item1 ? 1.0 : combinationFactors.data[@_.Item1].combinationPsi1, groupB)))
						.ToArray().Concat(permanentLoadTerms).Where(a => a.psi > 0).ToArray()
				};
			});

			return new[] { characterist }.Concat(variableCombinations).ToArray();
		}

		/// <summary>
		/// Starts with a permanent-only combination. Then, for each variable category as lead, it
		/// scales that category's groups by its frequentPsi2 and every other variable group by its
		/// own category's quasiPermanentPsi3.
		/// </summary>
		public load_combination[] listFrequent(IList<limitstate.eurocode.load_group> loadGroups) {
			var permanentLoadTerms = LoadCombinationsGenerator.filterByTimeClass(loadGroups, ActionCategoryTimeClass.permanent)
				.Select(t => new load_case_term(1.0, 1.0, t));
			var results = new List<load_combination>();
			var frequent = new load_combination {
				source = "frequent",
				@class = DesignSituationClass.persistent,
				limitStateType = LimitStateType.sls,
				loadCaseTerms = permanentLoadTerms.ToArray()
			};
			results.Add(frequent);

			var qGroupByCategory = LoadCombinationsGenerator.groupByCategory(LoadCombinationsGenerator.filterByTimeClass(loadGroups, ActionCategoryTimeClass.variable));

			for (int categoryGroupIndex = 0; categoryGroupIndex < qGroupByCategory.Count; categoryGroupIndex++) {
				// A fresh list is built for each lead, so terms from one lead never carry into the
				// next.
				var loadCaseTerms = new List<load_case_term>(permanentLoadTerms);
				var principal = qGroupByCategory[categoryGroupIndex].Item2
					.Select(groupIndex => new load_case_term(1.0, combinationFactors.data[qGroupByCategory[categoryGroupIndex].Item1].frequentPsi2, groupIndex))
					.ToArray().Where(a => a.psi > 0).ToArray();
				loadCaseTerms.AddRange(principal);

				// When the lead's frequentPsi2 is 0 or less, all its terms were filtered out and
				// no combination is made for that lead; for example, frequentPsi2 0 for wind skips
				// the wind-led case.
				if (principal.Length != 0) {
					for (int j = 0; j < qGroupByCategory.Count; j++) {
						if (j != categoryGroupIndex) {
							foreach (var loadGroup in qGroupByCategory[j].Item2) {
								var quasiPermanentFactor = combinationFactors.data[qGroupByCategory[j].Item1].quasiPermanentPsi3;
								loadCaseTerms.Add(new load_case_term(1.0, quasiPermanentFactor, loadGroup));
							}
						}
					}

					// Other categories whose quasiPermanentPsi3 is 0 are removed here. So a lead
					// at 0.5 next to a second category at 0 yields only the permanent terms plus
					// the lead's groups.
					load_combination frequentCombination = new load_combination {
						source = "frequent",
						@class = DesignSituationClass.persistent,
						limitStateType = LimitStateType.sls,
						loadCaseTerms = loadCaseTerms.Where(a => a.psi > 0).ToArray()
					};
					results.Add(frequentCombination);
				}
			}

			return results.ToArray();
		}

		/// <summary>
		/// Returns a single combination of permanent groups at psi 1 and each variable group at its
		/// category's quasiPermanentPsi3, with non-positive psi dropped. If nothing remains,
		/// generateDesignSituations discards it.
		/// </summary>
		public load_combination[] listQuasiPermanent(IList<limitstate.eurocode.load_group> loadGroups) {
			var permanentLoadTerms = LoadCombinationsGenerator.filterByTimeClass(loadGroups, ActionCategoryTimeClass.permanent)
				.Select(t => new load_case_term(1.0, 1.0, t));

			var variableLoadTerms = LoadCombinationsGenerator.filterByTimeClass(loadGroups, ActionCategoryTimeClass.variable)
				.Select(group => new load_case_term(1.0, combinationFactors.data[group.category].quasiPermanentPsi3, group));

			var qp = new load_combination {
				source = "quasi_permanent",
				@class = DesignSituationClass.persistent,
				limitStateType = LimitStateType.sls,
				loadCaseTerms = permanentLoadTerms.Concat(variableLoadTerms).Where(a => a.psi > 0).ToArray()
			};

			return new[] { qp };
		}
	}

	/// <summary>
	/// combinationFactors must be set before use, and the design values table is passed in on each
	/// call.
	/// </summary>
	public class UlsLoadCombinations {
		public limitstate.eurocode.ActionCombinationFactorsTable combinationFactors { get; set; }

		/// <summary>
		/// Uses only the structuralMembersWithoutGeo design values. Self-weight terms are picked by
		/// their exact category strings and get gammaPermanentUnfavorable with psi 1. The first
		/// combination holds only these, followed by one combination for each variable category as
		/// lead.
		/// </summary>
		public load_combination[] listFundamental(IList<limitstate.eurocode.load_group> loadGroups, limitstate.eurocode.ActionDesignValuesUlsTable factors) {
			var designValuesOfActions = factors.structuralMembersWithoutGeo;

			var structural = loadGroups.Where(a => a.category ==
				"structural_self_weight").map(t => new load_case_term(designValuesOfActions.gammaPermanentUnfavorable, 1, t)).toArray();
			var nonStructural = loadGroups.Where(a => a.category ==
				"non_structural_self_weight").map(t => new load_case_term(designValuesOfActions.gammaPermanentUnfavorable, 1, t)).toArray();
			var fundamental = new load_combination {
				source = "fundamental",
				@class = DesignSituationClass.persistent,
				limitStateType = LimitStateType.uls,
				loadCaseTerms = structural.concat(nonStructural).filter(a => a.gamma > 0 && a.psi > 0).toArray(),
			};

			var actionCategories = LoadCombinationsGenerator.groupByCategory(LoadCombinationsGenerator.filterByTimeClass(loadGroups, ActionCategoryTimeClass.variable));
			// All variable groups get gammaVariableUnfavorable, with the lead's groups at psi 1.0
			// and the others at their category's combinationPsi1. With example inputs of gamma 1.5
			// and a wind combinationPsi1 of 0.6, a category_a-led case has category_a at (1.5,
			// 1.0) and wind at (1.5, 0.6). Terms whose gamma or psi is not above zero are removed.
			var variableCombination = actionCategories.map(groupA => {
				return new load_combination {
					source = "fundamental",
					@class = DesignSituationClass.persistent,
					limitStateType = LimitStateType.uls,
					loadCaseTerms = actionCategories
						.flatMap(@_ => @_.Item2.map(groupB =>
							new load_case_term(designValuesOfActions.gammaVariableUnfavorable, groupA.Item1 == groupB.category ? 1.0 : combinationFactors.data[@_.Item1].combinationPsi1,
								groupB)))
						.toArray()
						.concat(structural).concat(nonStructural).filter(a => a.gamma > 0 && a.psi > 0).toArray()
				};
			});

			return new[] { fundamental }.Concat(variableCombination).toArray();
		}

		/// <summary>
		/// Returns at most one combination, with every gamma at 1: permanent groups at psi 1,
		/// variable groups at their quasiPermanentPsi3 and accidental groups at psi 1. The
		/// combination is tagged with the given exposure time.
		/// </summary>
		public load_combination[] listAccidental(IList<limitstate.eurocode.load_group> loadGroups, double fireExposureTimeMinutes) {
			var permanentLoadTerms = LoadCombinationsGenerator.filterByTimeClass(loadGroups, ActionCategoryTimeClass.permanent)
				.map(t => new load_case_term(1.0, 1.0, t));

			var variableLoadTerms = LoadCombinationsGenerator.groupByCategory(LoadCombinationsGenerator.filterByTimeClass(loadGroups, ActionCategoryTimeClass.variable))
				.flatMap(group => group.Item2.map(qLoadIndex => new load_case_term(1.0, combinationFactors.data[group.Item1].quasiPermanentPsi3, qLoadIndex)));

			var accidentalLoadTerms = LoadCombinationsGenerator
				.filterByTimeClass(loadGroups, ActionCategoryTimeClass.accidental)
				.map(t => new load_case_term(1.0, 1.0, t))
				.toArray();
			// Without a road or rail impact group there is no accidental situation, so nothing is
			// returned for this exposure time.
			if (accidentalLoadTerms.Length == 0) {
				return new load_combination[] { };
			}
			var accidental = new load_combination {
				source = "accidental",
				@class = DesignSituationClass.accidental,
				limitStateType = LimitStateType.uls,
				fireExposureTimeMinutes = fireExposureTimeMinutes,
				loadCaseTerms = permanentLoadTerms.concat(variableLoadTerms).concat(accidentalLoadTerms).filter(a => a.psi > 0).toArray()
			};

			return new[] { accidental };
		}

		/// <summary>
		/// Produces one combination for each seismic category present, each with that direction
		/// leading.
		/// </summary>
		public load_combination[] listSeismic(IList<limitstate.eurocode.load_group> loadGroups) {
			var aeCategoryGroups = LoadCombinationsGenerator.groupByCategory(
				LoadCombinationsGenerator.filterByTimeClass(loadGroups, ActionCategoryTimeClass.AE));

			var qCategoryGroups = LoadCombinationsGenerator.groupByCategory(
				LoadCombinationsGenerator.filterByTimeClass(loadGroups, ActionCategoryTimeClass.variable));

			var seismicCombinationWithPrincipalAction = aeCategoryGroups.Select(aeCategoryGroup => {
				var permanentLoadTerms = LoadCombinationsGenerator.filterByTimeClass(loadGroups, ActionCategoryTimeClass.permanent)
					.Select(t => new load_case_term(1, 1.0, t));

				// The leading seismic direction takes psi 1.0 and the other directions 0.3. For
				// example, with x and y groups, the x-led case has x at 1.0 and y at 0.3, and the
				// y-led case has the reverse.
				var aeLoadTerms = aeCategoryGroups.SelectMany(a => a.Item2.Select(groupB =>
					new load_case_term(1, aeCategoryGroup.Item1 == groupB.category ? 1.0 : 0.3, groupB)));

				// Only variable terms are filtered for psi above zero, while permanent and seismic
				// terms are kept as built.
				var qLoadTerms = qCategoryGroups.SelectMany(@_ => @_.Item2.Select(groupB =>
					new load_case_term(1, combinationFactors.data[@_.Item1].quasiPermanentPsi3, groupB)).Where(a => a.psi > 0));

				load_case_term[] loadCaseTerms = permanentLoadTerms.Concat(aeLoadTerms).Concat(qLoadTerms).ToArray();

				return new load_combination {
					source = "seismic",
					@class = DesignSituationClass.seismic,
					limitStateType = LimitStateType.uls,
					loadCaseTerms = loadCaseTerms
				};
			});

			return seismicCombinationWithPrincipalAction.ToArray();
		}
	}
	
	
	
	/// <summary>
	/// Combination Term.
	/// </summary>
	public struct load_case_term {
		/// <summary>
		/// This is the partial factor applied to the load group, and it is 1 in every SLS,
		/// accidental and seismic term.
		/// </summary>
		public double gamma { get; set; }

		/// <summary>
		/// combination factor psi for reduced action
		/// </summary>
		public double psi { get; set; }

		/// <summary>
		/// The load group this term scales, whose category selects the factors used.
		/// </summary>
		public limitstate.eurocode.load_group loadGroup { get; set; }

		public load_case_term(double gamma, double psi, limitstate.eurocode.load_group loadGroup) {
			this.gamma = gamma;
			this.psi = psi;
			this.loadGroup = loadGroup;
		}

		/// <summary>
		/// Returns the category, gamma and psi separated by spaces, for example "wind 1.5 0.6", and
		/// needs a non-null loadGroup.
		/// </summary>
		public override string ToString() {
			return $"{loadGroup.category} {gamma} {psi}";
		}
	}
}
