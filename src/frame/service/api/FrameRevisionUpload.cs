/*
 * Uploads a frame to the repository in dependency order: each cross-section before its beam, and
 * all beams before the frame design. It can then fetch a PDF rendered from the uploaded frame
 * revision.
 */
using frame.model.file;
using jalrofen.app;
using jalrofen.system;
using ixsavo.api;
using ixsavo.model.design;
using ixsavo.view.app;
using System;
using System.Threading.Tasks;
using jalrofen.util.net;

namespace frame.service.api {
internal static class FrameRevisionUpload {
	public static async Task<string> upload((string collection,string id) handle,string? revision,user_context user) {
		var frame = FrameDesignLoadService.maybeLoadFrameAndBeams(handle.collection,handle.id,revision,user);

		foreach(var (beam,section) in frame!.beams) {
			if (section is not null) {
				await RepoUpload.upload(user,"cross-section",section);
			}
			await RepoUpload.upload(user,"frame-beam",beam);
		}

		// The revision string is the second item of the upload result.
		string frameRev = (await RepoUpload.upload(user,"frame-design",frame.frame)).Item2!;
		return frameRev;
	}

	public static async Task<byte[]> exportToPdf((string collection,string id)handle,string? revision,user_context user) {
		string rev = await upload(handle,revision,user);

		var (bytes,_,status) = await AsyncClient.getBytes(SHEndpoints.pdfEndpoint+"/deflection.app/rev/f/"+rev);
		// Any status other than 200 fails the assertion instead of returning bytes.
		Conditions.assert.equals(200,status);

		return bytes;
	}
}
}
