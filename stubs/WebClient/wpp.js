/* Stand-in for @wppconnect/wa-js (window.WPP), which runs only inside the real web client:
   the WPP functions the program uses, computed from window.__account (index.html); changes go to window.__record. */
(function () {
  var W = window, hs = {}, act = null, seq = 0;
  function A() { return W.__account; }
  function ok(v) { return Promise.resolve(v); }
  function no(m) { return Promise.reject(new Error(m)); }
  function sid(x) { x = String(x && x._serialized || x); return x.indexOf('@') < 0 ? x.replace(/\D/g, '') + '@c.us' : x; }
  function wid(x) { var s = sid(x), i = s.indexOf('@'); return { server: s.slice(i + 1), user: s.slice(0, i), _serialized: s }; }
  function me() { return A().me + '@c.us'; }
  function fd(l, id) { id = sid(id); return (l || []).filter(function (o) { return o.id == id; })[0]; }
  function chat(id) { return fd(A().chats, id); }
  function grp(id) { return fd(A().groups, id); }
  function con(id) { return fd(A().contacts, id); }
  function onNet(id) { var u = wid(id).user; return u == A().me || (A().onNetwork || []).indexOf(u) >= 0; }
  function msgs(c) { return c.messages || (c.messages = []); }
  function has(l, x) { return (l || []).indexOf(x) >= 0; }
  function isG(id) { return /@g\.us$/.test(id); }
  function rec(o) { W.__record(o); }
  function draw() { if (W.__render) W.__render(); }
  function emit(e, p) { (hs[e] || []).slice().forEach(function (f) { try { f(p); } catch (x) { } }); }
  // message model: plain JSON with string ids, plus the internal key wa-js exposes
  function M(m) {
    var f = !!m.fromMe, o = { id: m.id, type: m.type || 'chat', body: m.body || '', from: m.from, to: m.to, author: m.author || null, fromMe: f, t: m.t, notifyName: m.notifyName || '' }, k;
    for (k in m) if (!(k in o)) o[k] = m[k];
    o.__x_id = { fromMe: f, remote: f ? m.to : m.from, id: String(m.id).split('_').pop(), _serialized: m.id };
    return o;
  }
  function C(c) {
    if (!c) return undefined;
    var w = wid(c.id), g = grp(c.id), k = con(c.id), l = msgs(c), o = { id: w, __x_id: w, name: c.name || (g || k || w).name || w.user, isGroup: isG(c.id), unreadCount: c.unreadCount || 0, archive: !!c.archived, labels: (c.labels || []).slice(), t: l.length ? l[l.length - 1].t : 0, isBusiness: !!(k && k.isBusiness), isMyContact: !!(k && k.isMyContact), lastReceivedKey: l.length ? M(l[l.length - 1]).__x_id : undefined };
    if (g) o.groupMetadata = { id: w, subject: g.name, announce: !!g.announce, participants: g.participants.map(function (p) { return { id: wid(p), isAdmin: has(g.admins, p) }; }) };
    return o;
  }
  function K(k) { var w = wid(k.id); return { id: w, __x_id: w, name: k.name || '', pushname: k.pushname || k.name || '', isMyContact: !!k.isMyContact, isBusiness: !!k.isBusiness, verifiedLevel: k.verified ? 2 : 0, isUser: true, isGroup: false }; }
  // the chat of id, created when the id can have one (a group of the account or a number on the network)
  function need(id) {
    id = sid(id); var c = chat(id), g = grp(id);
    if (!c && (g || onNet(id))) { c = { id: id, name: (g || con(id) || wid(id)).name || wid(id).user, unreadCount: 0, archived: false, labels: [], messages: [] }; A().chats.push(c); }
    return c;
  }
  function send(to, type, body, o, x, kind) {
    var c = need(to), k;
    if (!c) return no('Chat not found: ' + to);
    var m = { id: 'true_' + c.id + '_3EB0' + (Date.now() * 100 + seq++ % 100).toString(16).toUpperCase(), from: me(), to: c.id, fromMe: true, type: type, body: body, t: Math.floor(Date.now() / 1000) },
      r = { kind: kind || 'send', to: c.id, id: m.id, type: type, body: body };
    for (k in x) m[k] = r[k] = x[k];
    for (k in o) if (!(k in r)) r[k] = o[k];
    rec(r); W.__arrive(m);
    return ok({ id: m.id, ack: 1 });
  }
  function inv(code) { code = String(code).split('/').pop(); return (A().groups || []).filter(function (g) { return g.inviteCode && g.inviteCode == code; })[0]; }
  function out(g, p) { [g.participants, g.admins || []].forEach(function (l) { if (has(l, p)) l.splice(l.indexOf(p), 1); }); }
  function active() { var id = 'activeChat' in A() ? A().activeChat : act; return id ? chat(id) : undefined; }
  var lists = {
    unread: function (c) { return c.unreadCount > 0; }, group: function (c) { return isG(c.id); }, personal: function (c) { return /@c\.us$/.test(c.id); },
    contact: function (c) { var k = con(c.id); return !!(k && k.isMyContact); }, non_contact: function (c) { var k = con(c.id); return /@c\.us$/.test(c.id) && !(k && k.isMyContact); },
    business: function (c) { var k = con(c.id); return !!(k && k.isBusiness); }, broadcast: function (c) { return /@broadcast$/.test(c.id); }
  };

  W.WPP = {
    isReady: true, isFullReady: true, webpack: { isReady: true, isFullReady: true },
    on: function (e, f) { (hs[e] = hs[e] || []).push(f); },
    off: function (e, f) { var l = hs[e] || []; if (has(l, f)) l.splice(l.indexOf(f), 1); },
    // test hook used by the page: raise an event with a page object (message or chat)
    __emit: function (e, p) {
      if (e == 'chat.active_chat') { act = p ? sid(p.id) : null; p = p ? C(chat(p.id) || p) : null; }
      if (e == 'chat.new_message') p = M(p);
      emit(e, p);
    },
    conn: {
      getMyUserId: function () { return wid(me()); },
      isAuthenticated: function () { return true; },
      isMainReady: function () { return true; }
    },
    profile: { isBusiness: function () { return !!A().isBusiness; } },
    chat: {
      list: function (o) {
        o = o || {};
        return ok(A().chats.filter(function (c) {
          return !(o.onlyGroups && !isG(c.id) || o.onlyUsers && isG(c.id) || o.onlyWithUnreadMessage && !c.unreadCount ||
            o.withLabels && !(c.labels || []).some(function (l) { return has(o.withLabels, l); }));
        }).map(C));
      },
      get: function (id) { return C(chat(id)); },
      find: function (id) { var c = need(id); return c ? ok(C(c)) : no('Chat not found: ' + id); },
      getActiveChat: function () { return C(active()); },
      getMessages: function (id, o) { var c = chat(id), n = o && o.count; if (!c) return no('Chat not found: ' + id); var l = msgs(c).map(M); return ok(n > 0 ? l.slice(-n) : l); },
      sendTextMessage: function (to, text, o) { return send(to, 'chat', String(text), o || {}); },
      sendFileMessage: function (to, data, o) {
        o = o || {};
        var mt = (/^data:([^;,]+)/.exec(data) || [])[1] || 'application/octet-stream', t = o.type && o.type != 'auto-detect' ? o.type : (/^(image|video|audio)\//.exec(mt) || [0, 'document'])[1];
        return send(to, t, o.caption || '', o, { caption: o.caption || '', filename: o.filename || '', mimetype: mt });
      },
      sendVCardContactMessage: function (to, v) { return send(to, 'vcard', v.name || '', {}, { vcard: { id: sid(v.id || v), name: v.name || '' } }); },
      sendLocationMessage: function (to, o) { return send(to, 'location', o.name || '', {}, { lat: o.lat, lng: o.lng, address: o.address || '', url: o.url || '' }); },
      sendListMessage: function (to, o) { return send(to, 'list', o.description || '', o); },
      forwardMessage: function (to, mid) {
        var s, x = { isForwarded: true, msgId: mid = String(mid && mid._serialized || mid) };
        A().chats.forEach(function (c) { msgs(c).forEach(function (m) { if (m.id == mid) s = m; }); });
        if (!s) return no('Message not found: ' + mid);
        ['caption', 'filename', 'mimetype'].forEach(function (k) { if (s[k]) x[k] = s[k]; });
        return send(to, s.type || 'chat', s.body || '', {}, x, 'forward').then(function () { return true; });
      },
      markIsRead: function (id) { var c = chat(id); if (!c) return no('Chat not found: ' + id); c.unreadCount = 0; return ok({ wid: wid(id), unreadCount: 0 }); },
      markIsComposing: function (id) { return chat(id) ? ok() : no('Chat not found: ' + id); },
      openChatBottom: function (id) { var c = need(id); if (!c) return no('Chat not found: ' + id); W.__openChat(c.id); return ok(true); },
      setInputText: function (text, id) {
        var a = active(), e;
        if (id && (!a || a.id != sid(id))) { if (!need(id)) return no('Chat not found: ' + id); W.__openChat(sid(id)); }
        e = document.querySelector('#main footer [contenteditable], #main footer textarea');
        if (!e) return no('No chat open');
        if (e.tagName == 'TEXTAREA') e.value = text; else e.textContent = text;
        return ok(true);
      },
      'delete': function (id) {
        var c = chat(id); if (!c) return no('Chat not found: ' + id);
        A().chats.splice(A().chats.indexOf(c), 1); rec({ kind: 'delete', chat: c.id }); draw();
        return ok({ wid: wid(c.id), status: 200 });
      },
      deleteMessage: function (id, ids, media, revoke) {
        var c = chat(id), l; if (!c) return no('Chat not found: ' + id);
        l = msgs(c); ids = [].concat(ids);
        var r = ids.map(function (i) {
          var m = l.filter(function (x) { return x.id == i || String(x.id).split('_').pop() == i; })[0];
          if (m && revoke) { m.type = 'revoked'; m.body = ''; } else if (m) l.splice(l.indexOf(m), 1);
          return { id: i, isDeleted: !!m, isRevoked: !!(m && revoke) };
        });
        rec({ kind: 'delete', chat: c.id, ids: ids, revoke: !!revoke }); draw();
        return ok(r);
      },
      setChatList: function (t, ids) {
        ids = [].concat(ids || []);
        var f = lists[t] || (t == 'labels' ? function (c) { return (c.labels || []).some(function (l) { return has(ids, l); }); } : t == 'custom' ? function (c) { return has(ids, c.id); } : null);
        W.__chatFilter = f ? A().chats.filter(f).map(function (c) { return c.id; }) : null;
        draw();
        return ok(t);
      }
    },
    contact: {
      list: function (o) { o = o || {}; return ok((A().contacts || []).filter(function (k) { return !o.onlyMyContacts || k.isMyContact; }).map(K)); },
      get: function (id) { var k = con(id); return k ? K(k) : undefined; },
      queryExists: function (id) { var k = con(id); return ok(onNet(id) ? { wid: wid(id), biz: !!(k && k.isBusiness) } : null); },
      getBusinessProfile: function (id) {
        var k = con(id), b = k && k.isBusiness ? k.businessProfile || {} : null;
        return ok(b && { id: wid(id), description: b.description || '', email: b.email || '', website: [].concat(b.website || []).map(function (u) { return { url: u }; }), address: b.address || '', categories: b.category ? [{ localized_display_name: b.category }] : [] });
      }
    },
    group: {
      getAllGroups: function () { return ok((A().groups || []).map(function (g) { return C(chat(g.id) || { id: g.id }); })); },
      getParticipants: function (id) { var g = grp(id); return g ? ok(C({ id: g.id }).groupMetadata.participants) : no('Group not found: ' + id); },
      iAmAdmin: function (id) { var g = grp(id); return ok(!!g && has(g.admins, me())); },
      iAmMember: function (id) { var g = grp(id); return ok(!!g && has(g.participants, me())); },
      leave: function (id) {
        var g = grp(id); if (!g || !has(g.participants, me())) return no('Not a member: ' + id);
        out(g, me()); rec({ kind: 'leave', group: g.id }); draw();
        return ok();
      },
      removeParticipants: function (id, ps) {
        var g = grp(id), r = {}; if (!g) return no('Group not found: ' + id);
        ps = [].concat(ps).map(sid);
        ps.forEach(function (p) { r[p] = { code: has(g.participants, p) ? 200 : 404 }; out(g, p); });
        rec({ kind: 'remove', group: g.id, participants: ps }); draw();
        return ok(r);
      },
      join: function (code) {
        var g = inv(code); if (!g) return no('Invalid invite code');
        if (!has(g.participants, me())) g.participants.push(me());
        need(g.id); rec({ kind: 'join', group: g.id, inviteCode: g.inviteCode }); draw();
        return ok({ id: wid(g.id) });
      },
      getGroupInfoFromInviteCode: function (code) {
        var g = inv(code); if (!g) return no('Invalid invite code');
        return ok({ id: wid(g.id), subject: g.name, size: g.participants.length, announce: !!g.announce, participants: g.participants.map(function (p) { return { id: wid(p) }; }) });
      }
    },
    labels: {
      getAllLabels: function () {
        if (!A().isBusiness) return no('Labels need a business account');
        return ok((A().labels || []).map(function (l) {
          return { id: l.id, name: l.name, hexColor: l.color, count: A().chats.filter(function (c) { return has(c.labels, l.id); }).length };
        }));
      }
    }
  };
})();
